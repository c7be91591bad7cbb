/*
 * Tints Lemmy's body from two animator float parameters: Awake gives all body renderers one
 * per-instance copy of the body material, and each frame Update blends the base color toward
 * healthColor, then toward pickupColor.
 */
using UnityEngine;

public class LemmyMaterialAnimator : MonoBehaviour 
{
	public Material bodyMaterial;
	public Animator animator;

	public Color bodyColor = Color.black;
	public Color pickupColor = Color.yellow;
	public Color healthColor = Color.yellow;

	private Color currentBodyColor;

	public Renderer[] bodyRenderers;

	void Awake()
	{
		//Instantiate material
		bodyMaterial = Instantiate(bodyMaterial) as Material;
		for (int i = 0; i < bodyRenderers.Length; i++)
		{
			bodyRenderers[i].sharedMaterial = bodyMaterial;
		}

		currentBodyColor = bodyColor;
		bodyMaterial.SetColor("_Color", bodyColor);
	}

	// Update is called once per frame 
	void Update () 
	{
		if (!animator.gameObject.activeInHierarchy) return;

		Color newBodyColor = bodyColor;
		float healthFraction = animator.GetFloat("healthColor");
		newBodyColor = Color.Lerp(newBodyColor, healthColor, healthFraction);

		float pickupFraction = animator.GetFloat("pickupCoin");
		// Pickup blending runs second, so a pickup weight of 1 yields pickupColor whatever the
		// health weight.
		newBodyColor = Color.Lerp(newBodyColor, pickupColor, pickupFraction);
		
		// The material is written only when the blended color changes.
		if (currentBodyColor != newBodyColor)
		{
			currentBodyColor = newBodyColor;
			bodyMaterial.SetColor("_Color", newBodyColor);
		}
	}
}
