using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small maths helpers shared by gameplay, camera and mesh code.
/// </summary>
public static class MathUtils
{
	public static Vector3 ThrowAwayY(Vector3 v)
	{
		return new Vector3(v.x, 0f, v.z);
	}

	public static Vector3 ThrowAwayZ(this Vector3 v)
	{
		return new Vector3(v.x, v.y, 0f);
	}

	public static Vector3 MultiplyZAxis(this Vector3 v, float factor)
	{
		return new Vector3(v.x, v.y, v.z * factor);
	}

	/// <summary>
	/// Remainder that is never negative, e.g. -1 modulo 5 gives 4.
	/// </summary>
	public static float PositiveModulo(float value, float modulus)
	{
		return (value % modulus + modulus) % modulus;
	}

	public static float RandomSign()
	{
		return Random.Range(0, 2) == 0 ? -1f : 1f;
	}

	/// <summary>
	/// The point of segment a-b closest to p; t is set to where it lies, 0 at a and 1 at b.
	/// </summary>
	public static Vector3 ClosestPtPointSegment(Vector3 p, Vector3 a, Vector3 b, ref float t)
	{
		Vector3 ab = b - a;
		t = Mathf.Clamp01(Vector3.Dot(p - a, ab) / Vector3.Dot(ab, ab));
		return a + ab * t;
	}

	/// <summary>
	/// True when target lies within angle degrees of direction and within distance of from. The
	/// cone's tip sits distanceOffset behind from, so the cone is already wide where it starts.
	/// angleFromCenter is the target's angle off the axis.
	/// </summary>
	public static bool CheckCone(Vector3 from, Vector3 direction, float angle, float distanceOffset, float distance, Vector3 target, out float angleFromCenter)
	{
		angleFromCenter = Vector3.Angle(direction, target - (from - direction.normalized * distanceOffset));
		return angleFromCenter <= angle && (target - from).magnitude <= distance;
	}

	public static Vector3 TriangleNormal(Vector3 a, Vector3 b, Vector3 c)
	{
		return Vector3.Cross(b - a, c - a).normalized;
	}

	/// <summary>
	/// Unit vector in the XY plane at the given angle from the x axis.
	/// </summary>
	public static Vector3 RadiansToXY(float radians)
	{
		return new Vector3(Mathf.Cos(radians), Mathf.Sin(radians), 0f);
	}

	/// <summary>
	/// Evaluates a curve drawn for positive values at negative ones too, mirrored through the
	/// origin.
	/// </summary>
	public static float MirroredCurveEvaluation(AnimationCurve curve, float value)
	{
		return value < 0f ? -curve.Evaluate(-value) : curve.Evaluate(value);
	}

	/// <summary>
	/// Blends each element, t clamped to 0..1.
	/// </summary>
	public static Matrix4x4 MatrixLerp(Matrix4x4 from, Matrix4x4 to, float t)
	{
		Matrix4x4 result = new Matrix4x4();
		for (int column = 0; column < 4; column++)
		{
			Vector4 a = from.GetColumn(column);
			Vector4 b = to.GetColumn(column);
			for (int row = 0; row < 4; row++)
			{
				a[row] = Mathf.Lerp(a[row], b[row], t);
			}
			result.SetColumn(column, a);
		}
		return result;
	}

	/// <summary>
	/// Area under the curve from start to start + length, summed over steps midpoint samples.
	/// </summary>
	public static float IntegrateCurve(float start, float length, int steps, AnimationCurve curve)
	{
		float step = length / steps;
		float sum = 0f;
		for (int i = 0; i < steps; i++)
		{
			sum += curve.Evaluate(start + step * (i + 0.5f));
		}
		return sum * step;
	}

	/// <summary>
	/// The same rotation from the other hemisphere (every component negated).
	/// </summary>
	public static Quaternion Flip(Quaternion q)
	{
		return new Quaternion(-q.x, -q.y, -q.z, -q.w);
	}

	public static void FisherYatesShuffle<T>(IList<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T swap = list[i];
			list[i] = list[j];
			list[j] = swap;
		}
	}

	public static float Average(List<float> values)
	{
		float sum = 0f;
		for (int i = 0; i < values.Count; i++)
		{
			sum += values[i];
		}
		return sum / values.Count;
	}
}
