/*
 * Names the three spatial axes, with X as 0, Y as 1 and Z as 2.
 */
namespace ElvaRen.Tentacles2Touch
{
	public enum Axis
	{
		X,
		Y,
		Z,
	}
}
