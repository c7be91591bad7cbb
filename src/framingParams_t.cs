/*
 * Serializable preferences for one framing target. Each instance gets its own screen-position
 * grid, and its weight defaults to 100 for FramingWeightSorter.
 */
using System;
using UnityEngine;

[Serializable]
public class framingParams_t
{
	public Transform transform;

	public framingAngle_t preferredAngle;

	public framingShot_t preferredDistance;

	public float screenWeight = 100f;

	public framingGrid3x3_t preferredScreenPosition;

	public framingParams_t()
	{
		this.preferredScreenPosition = new framingGrid3x3_t();
	}
}
