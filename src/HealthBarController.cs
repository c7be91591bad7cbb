/*
 * Scales each heart's height to show its share of the player's health fraction. It starts once the
 * player instance exists and redraws only when the fraction changes.
 */
using UnityEngine;
using ElvaRen.Framework;

public class HealthBarController : MonoBehaviour
{
	public Transform[] hearts;
	LemmyHealthLogic lemmyHealthLogic;
	float lastHealthFraction = 1;
	float stepSize = 1;

	private void Start ()
	{
		stepSize = 1.0f / hearts.Length;
	}

	private void Update ()
	{
		if(lemmyHealthLogic == null)
		{
			if(Lemmy.Instance != null)
			{
				lemmyHealthLogic = Lemmy.Instance.healthLogic;
			}
			else
			{
				return;
			}
		}
		
		float healthFraction = lemmyHealthLogic.healthFraction;
		
		if(lastHealthFraction != healthFraction)
		{
			for (int i = 0; i < hearts.Length; i++) 
			{
				Vector3 heartScale = hearts[i].localScale;
				// Example: 4 hearts give steps of 0.25; at 0.6 health, hearts 0 and 1 are full,
				// heart 2 is (0.6 - 0.5) / 0.25 = 0.4 and heart 3 is 0.
				float step = (Mathf.Clamp(healthFraction, stepSize * i, stepSize + stepSize * i) - (stepSize * i)) / stepSize;
				heartScale.y = step;
				hearts[i].localScale = heartScale;
			}
		}
		lastHealthFraction = healthFraction;
	}
}
