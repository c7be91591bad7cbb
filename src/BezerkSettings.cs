using System;

/// <summary>
/// The auto-claw power.
/// </summary>
[Serializable]
public class BezerkSettings
{
	public float range;
	public float ripsPerSecond;
	public float duration;
	public float cooldownDuration;
	public bool ghostClaw;
	/// <summary>
	/// Multiplies the healing from eyes ripped while the power runs.
	/// </summary>
	public float healBonus = 1f;
}
