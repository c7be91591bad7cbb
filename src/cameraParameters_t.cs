/*
 * Holds the camera's framing targets in two groups: a serialized array set up ahead of time, and a
 * runtime list changed through Add and Remove. Length counts both groups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public sealed class cameraParameters_t
{
	public framingParams_t[] constantFramingTargets;

	/// <summary>
	/// Private and without SerializeField, so Unity does not serialize it and it starts empty in
	/// every instance.
	/// </summary>
	private List<framingParams_t> dynamicFramingTargets;

	public int Length
	{
		get
		{
			return this.constantFramingTargets.Length + this.dynamicFramingTargets.Count;
		}
	}

	public cameraParameters_t()
	{
		this.constantFramingTargets = new framingParams_t[0];
		this.dynamicFramingTargets = new List<framingParams_t>(0);
	}

	/// <summary>
	/// The same transform can be added more than once. Each addition gets weight 100, angle ALL and
	/// a MEDIUM_CLOSE_UP shot.
	/// </summary>
	public void Add(Transform transform)
	{
		framingParams_t framingParams = new framingParams_t();
		framingParams.transform = transform;
		framingParams.preferredAngle = framingAngle_t.ALL;
		framingParams.preferredDistance = framingShot_t.MEDIUM_CLOSE_UP;
		framingParams.screenWeight = 100f;
		framingParams.preferredScreenPosition = new framingGrid3x3_t();
		this.dynamicFramingTargets.Add(framingParams);
	}

	/// <summary>
	/// Removes only the first entry for the transform and returns. If no entry matches, it logs a
	/// warning and the list is unchanged.
	/// </summary>
	public void Remove(Transform transform)
	{
		int i = 0;
		while (i < this.dynamicFramingTargets.Count)
		{
			framingParams_t item = this.dynamicFramingTargets[i];
			if (item.transform != transform)
			{
				i++;
			}
			else
			{
				this.dynamicFramingTargets.Remove(item);
				return;
			}
		}
		Debug.LogWarning(string.Concat(new string[] { "transform: ", transform.name, " is not listed in dynamicFramingTargets" }));
	}
}
