using System;

[Serializable]
public class PowerShieldSettings
{
	public float duration;
	/// <summary>
	/// Hits the shield swallows; whole numbers only count.
	/// </summary>
	public float hits;
	public float cooldownDuration;
	public bool DamageOnContact;
	public float extraCoinGrabRange;
}
