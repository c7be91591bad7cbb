using System;

/// <summary>
/// What a power button needs from a power: when it fires, whether it runs or cools down, and how
/// far along each phase is (0 to 1).
/// </summary>
public interface ILemmyPower
{
	event Action onPowerActivated;
	event Action onPowerCooldown;

	bool IsActive { get; }
	bool InCooldown { get; }

	float GetDurationFraction();
	float GetCooldownFraction();
}
