/*
 * Converts a shot type into the maximum camera distance allowed for it.
 */
using UnityEngine;

public sealed class framingShot
{
	private const float EXTREME_CLOSE_UP = 1f;

	private const float CLOSE_UP = 3f;

	private const float MEDIUM_CLOSE_UP = 6f;

	private const float LONG_SHOT = 20f;

	private const float EXTREME_LONG_SHOT = 100f;

	private const float ALL = 1000f;

	public framingShot()
	{
	}

	public static float GetMaximumDistance(framingShot_t shot)
	{
		switch (shot)
		{
			case framingShot_t.EXTREME_CLOSE_UP:
			{
				return EXTREME_CLOSE_UP;
			}
			case framingShot_t.CLOSE_UP:
			{
				return CLOSE_UP;
			}
			case framingShot_t.MEDIUM_CLOSE_UP:
			{
				return MEDIUM_CLOSE_UP;
			}
			case framingShot_t.LONG_SHOT:
			{
				return LONG_SHOT;
			}
			case framingShot_t.EXTREME_LONG_SHOT:
			{
				return EXTREME_LONG_SHOT;
			}
			case framingShot_t.ALL:
			{
				return ALL;
			}
		}
		// Any value not handled by a case gets the medium close-up distance of 6.
		return MEDIUM_CLOSE_UP;
	}
}
