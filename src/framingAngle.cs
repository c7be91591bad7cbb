/*
 * Converts a preferred framing angle into a direction vector for the camera logic.
 */
using System;
using UnityEngine;
using Random=System.Random;

public sealed class framingAngle
{
	public framingAngle()
	{
	}

	public static Vector3 GetVector(framingAngle_t angle)
	{
		switch (angle)
		{
			case framingAngle_t.ALL:
			{
				// ALL gives (1, 1, 1), which is not a unit vector.
				return Vector3.one;
			}
			case framingAngle_t.BEHIND:
			{
				return Vector3.forward;
			}
			case framingAngle_t.BOTTOM:
			{
				return Vector3.up;
			}
			case framingAngle_t.FRONT:
			{
				return -Vector3.forward;
			}
			case framingAngle_t.LEFT:
			{
				return -Vector3.right;
			}
			case framingAngle_t.RIGHT:
			{
				return Vector3.right;
			}
		}
		// Any angle not listed above falls through to straight down.
		return -Vector3.up;
	}
}
