/// <summary>
/// Lemmy's three powers, as an ammo pack names the one it refills.
/// </summary>
public enum LemmyPower
{
	PowerBomb,
	PowerShield,
	AutoClaw,
}
