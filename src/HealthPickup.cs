/*
 * Heals Lemmy by HealingAmount when BasePickup sends OnPickup.
 */
using UnityEngine;
using ElvaRen.Framework;

public class HealthPickup : MonoBehaviour {
	public float HealingAmount = 1f;
	private void OnPickup()
	{
		Lemmy.Instance.healthLogic.Heal(HealingAmount);
	}
}
