// Stand-in for the engine's UnityEngine.Random: the engine's random functions drawn from System.Random
// (int Range excludes max, float Range includes it).
using System;

namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random generator = new System.Random();

		/// <summary>Uniform in [0, 1], both ends included.</summary>
		static float value { get { return generator.Next(0x1000001) / (float)0x1000000; } }

		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		public static int Range(int min, int max)
		{
			return min < max ? generator.Next(min, max) : min > max ? generator.Next(max + 1, min + 1) : min;
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 p;
				do
				{
					p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				}
				while (p.sqrMagnitude > 1f);
				return p;
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				Vector3 p;
				do
				{
					p = insideUnitSphere;
				}
				while (p.sqrMagnitude < 1e-4f);
				return p.normalized;
			}
		}

		/// <summary>A uniformly distributed rotation.</summary>
		public static Quaternion rotation
		{
			get
			{
				double u1 = generator.NextDouble(), u2 = generator.NextDouble() * 2.0 * Math.PI, u3 = generator.NextDouble() * 2.0 * Math.PI;
				double a = Math.Sqrt(1.0 - u1), b = Math.Sqrt(u1);
				return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
			}
		}
	}
}
