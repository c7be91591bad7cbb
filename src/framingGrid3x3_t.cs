/*
 * Describes where on screen a target should sit. In manual mode, four direction flags each add a
 * unit offset, adjusted by tenths from offsetRect. In AUTO mode, the offset is screenOffset, which
 * SetGridFromVector eases toward the target's direction.
 */
using System;
using UnityEngine;

[Serializable]
public sealed class framingGrid3x3_t
{
	public bool AUTO;

	public bool TOP;

	public bool LEFT;

	public bool RIGHT;

	public bool BOTTOM;

	[HideInInspector]
	public Vector3 screenOffset;

	public framingGrid3x3_t.rectOffset_t offsetRect;

	public framingGrid3x3_t()
	{
		this.offsetRect = new framingGrid3x3_t.rectOffset_t();
	}

	/// <summary>
	/// RIGHT with offsetRect.RIGHT 5 gives (-0.5, 0, 0). Note that RIGHT pushes x negative and LEFT
	/// pushes it positive. TOP and BOTTOM together with zero offsets cancel to 0 on y.
	/// </summary>
	public static Vector3 GetOffset(framingGrid3x3_t grid)
	{
		if (grid.AUTO)
		{
			return grid.screenOffset;
		}
		Vector3 offset = Vector3.zero;
		offset += (grid.RIGHT ? new Vector3(-1f + grid.offsetRect.RIGHT / 10f, 0f, 0f) : Vector3.zero);
		offset += (grid.LEFT ? new Vector3(1f + grid.offsetRect.LEFT / 10f, 0f, 0f) : Vector3.zero);
		offset += (grid.TOP ? new Vector3(0f, 1f + grid.offsetRect.TOP / 10f, 0f) : Vector3.zero);
		return offset + (grid.BOTTOM ? new Vector3(0f, -1f + grid.offsetRect.BOTTOM / 10f, 0f) : Vector3.zero);
	}

	/// <summary>
	/// True when any direction flag is set; AUTO is not considered.
	/// </summary>
	public static bool isCustom(framingGrid3x3_t grid)
	{
		return (grid.TOP || grid.LEFT || grid.RIGHT ? true : grid.BOTTOM);
	}

	/// <summary>
	/// A flag is set when vec has more than 0.5 along that axis, so (0.6, 0.6, 0) sets both TOP and
	/// RIGHT. The offset target mirrors x and drops z; if x and y are both zero, the target is
	/// zero.
	/// </summary>
	public static void SetGridFromVector(ref framingGrid3x3_t grid, Vector3 vec, float deltaTime)
	{
		grid.TOP = Vector3.Dot(vec, Vector3.up) > 0.5f;
		grid.LEFT = Vector3.Dot(vec, -Vector3.right) > 0.5f;
		grid.RIGHT = Vector3.Dot(vec, Vector3.right) > 0.5f;
		grid.BOTTOM = Vector3.Dot(vec, -Vector3.up) > 0.5f;
		Vector3 targetOffset = Vector3.Normalize(new Vector3(-vec[0], vec[1], 0f));
		grid.screenOffset = Vector3.Lerp(grid.screenOffset, targetOffset, deltaTime);
	}

	[Serializable]
	public class rectOffset_t
	{
		public float TOP;

		public float LEFT;

		public float RIGHT;

		public float BOTTOM;

		public rectOffset_t()
		{
		}
	}
}
