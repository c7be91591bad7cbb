using System;

[Serializable]
public class ClawSettings
{
	/// <summary>
	/// Added to the tweakable rip distance.
	/// </summary>
	public float extraRange;
	/// <summary>
	/// Multiplies the claw's shooting and pull-back durations.
	/// </summary>
	public float ripDurationModifier = 1f;
}
