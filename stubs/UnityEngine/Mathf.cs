// Stand-in for the engine's UnityEngine.Mathf: the functions the game calls, computed for real as the engine does
// (single precision; Lerp clamps t; RoundToInt rounds halves to even).
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI / 180f;
		internal const float Rad2Deg = 180f / PI;
		internal const float Epsilon = float.Epsilon;

		public static float Sin(float f)
		{
			return (float)Math.Sin(f);
		}

		public static float Cos(float f)
		{
			return (float)Math.Cos(f);
		}

		public static float Tan(float f)
		{
			return (float)Math.Tan(f);
		}

		public static float Atan(float f)
		{
			return (float)Math.Atan(f);
		}

		public static float Sqrt(float f)
		{
			return (float)Math.Sqrt(f);
		}

		public static float Abs(float f)
		{
			return Math.Abs(f);
		}

		/// <summary>1 for zero and positive values, -1 for negative ones.</summary>
		public static float Sign(float f)
		{
			return f >= 0f ? 1f : -1f;
		}

		public static float Min(float a, float b)
		{
			return a < b ? a : b;
		}

		public static int Min(int a, int b)
		{
			return a < b ? a : b;
		}

		public static float Max(float a, float b)
		{
			return a > b ? a : b;
		}

		public static int Max(int a, int b)
		{
			return a > b ? a : b;
		}

		public static float Clamp(float value, float min, float max)
		{
			return value < min ? min : value > max ? max : value;
		}

		public static int Clamp(int value, int min, int max)
		{
			return value < min ? min : value > max ? max : value;
		}

		public static float Clamp01(float value)
		{
			return Clamp(value, 0f, 1f);
		}

		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Clamp01(t);
		}

		internal static float MoveTowards(float current, float target, float maxDelta)
		{
			return Math.Abs(target - current) <= maxDelta ? target : current + Sign(target - current) * maxDelta;
		}

		public static int RoundToInt(float f)
		{
			return (int)Math.Round(f);
		}

		public static int CeilToInt(float f)
		{
			return (int)Math.Ceiling(f);
		}

		/// <summary>The power of two nearest to value; a tie goes to the larger one.</summary>
		public static int ClosestPowerOfTwo(int value)
		{
			int upper = 1;
			while (upper < value)
			{
				upper <<= 1;
			}
			int lower = upper >> 1;
			return value - lower < upper - value ? lower : upper;
		}

		/// <summary>Moves current towards target like a critically damped spring reaching it in about smoothTime
		/// seconds, never overshooting.</summary>
		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
		{
			float deltaTime = Time.deltaTime;
			smoothTime = Max(0.0001f, smoothTime);
			float omega = 2f / smoothTime;
			float x = omega * deltaTime;
			float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			float change = current - target;
			float originalTarget = target;
			target = current - change;
			float temp = (currentVelocity + omega * change) * deltaTime;
			currentVelocity = (currentVelocity - omega * temp) * exp;
			float output = target + (change + temp) * exp;
			if (originalTarget - current > 0f == output > originalTarget)
			{
				output = originalTarget;
				currentVelocity = (output - originalTarget) / deltaTime;
			}
			return output;
		}
	}
}
