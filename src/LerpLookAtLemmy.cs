using UnityEngine;

/// <summary>
/// Points a bone at Lemmy on top of its animation. Activate blends the look in over lerpDuration
/// seconds and Deactivate blends it out again.
/// </summary>
public class LerpLookAtLemmy : MonoBehaviour
{
	public float lerpDuration = 0.5f;

	private bool isActive;
	private float weight;

	public void Activate()
	{
		isActive = true;
	}

	public void Deactivate()
	{
		isActive = false;
	}

	void LateUpdate()
	{
		weight = Mathf.Clamp01(weight + (isActive ? 1f : -1f) * Time.deltaTime / lerpDuration);
		if (weight > 0f)
		{
			Quaternion look = Quaternion.LookRotation(Lemmy.Transform.position - transform.position, transform.up);
			transform.rotation = Quaternion.Slerp(transform.rotation, look, weight);
		}
	}
}
