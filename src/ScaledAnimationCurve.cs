using System;
using UnityEngine;

/// <summary>
/// A curve drawn over 0 to 1 on both axes, stretched to inputScale along x and outputScale along
/// y, so its shape and its range are tuned apart.
/// </summary>
[Serializable]
public class ScaledAnimationCurve
{
	public AnimationCurve curve;
	public float inputScale = 1f;
	public float outputScale = 1f;

	public float Evaluate(float value)
	{
		return curve.Evaluate(value / inputScale) * outputScale;
	}
}
