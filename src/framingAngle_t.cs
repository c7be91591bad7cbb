/// <summary>
/// The side a framing target prefers to be seen from.
/// </summary>
public enum framingAngle_t
{
	ALL,
	BEHIND,
	BOTTOM,
	FRONT,
	LEFT,
	RIGHT,
}
