/// <summary>
/// Shot sizes from closest to widest; framingShot gives each one's maximum distance.
/// </summary>
public enum framingShot_t
{
	EXTREME_CLOSE_UP,
	CLOSE_UP,
	MEDIUM_CLOSE_UP,
	LONG_SHOT,
	EXTREME_LONG_SHOT,
	ALL,
}
