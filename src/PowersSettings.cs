using System;

/// <summary>
/// Rules shared by all three powers.
/// </summary>
[Serializable]
public class PowersSettings
{
	/// <summary>
	/// Seconds taken off every power's cooldown.
	/// </summary>
	public float cooldownReduction;
	/// <summary>
	/// Chance, 0 to 1, that using a power costs no ammo.
	/// </summary>
	public float ammoConservationChance;
}
