// Stand-in for the engine's UnityEngine.Vector4: the members the game calls, computed for real; converts to and from
// Vector3 as the engine does (w dropped / w = 0).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Without overrides, ToString gives the type name rather than Unity's coordinate text.
	/// </summary>
	public struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Vector4(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public Vector4(float x, float y, float z) : this(x, y, z, 0f)
		{
		}

		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return x;
					case 1: return y;
					case 2: return z;
					case 3: return w;
					default: throw new IndexOutOfRangeException("Invalid Vector4 index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: x = value; break;
					case 1: y = value; break;
					case 2: z = value; break;
					case 3: w = value; break;
					default: throw new IndexOutOfRangeException("Invalid Vector4 index!");
				}
			}
		}

		public static Vector4 zero { get { return new Vector4(0f, 0f, 0f, 0f); } }

		public static float Dot(Vector4 a, Vector4 b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		}

		public static implicit operator Vector4(Vector3 v)
		{
			return new Vector4(v.x, v.y, v.z, 0f);
		}

		public static implicit operator Vector3(Vector4 v)
		{
			return new Vector3(v.x, v.y, v.z);
		}	}
}
