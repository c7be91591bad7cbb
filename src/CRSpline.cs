using System;
using UnityEngine;

/// <summary>
/// Catmull-Rom spline through pts. The first and last points only steer the ends: the curve runs
/// from pts[1] (t = 0) to pts[pts.Length - 2] (t = 1).
/// </summary>
[Serializable]
public class CRSpline
{
	public Vector3[] pts;

	public CRSpline(int pointCount)
	{
		pts = new Vector3[pointCount];
	}

	public Vector3 Interp(float t)
	{
		int sections = pts.Length - 3;
		int section = Math.Min((int)Math.Floor(t * sections), sections - 1);
		float u = t * sections - section;
		Vector3 a = pts[section];
		Vector3 b = pts[section + 1];
		Vector3 c = pts[section + 2];
		Vector3 d = pts[section + 3];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (c - a) * u + 2f * b);
	}
}
