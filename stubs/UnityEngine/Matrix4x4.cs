// Stand-in for the engine's UnityEngine.Matrix4x4: the members the game calls, computed for real with the engine's
// conventions (mRC is row R, column C; points are columns, so TRS scales, then rotates, then translates).
using System;

namespace UnityEngine
{
	public struct Matrix4x4
	{
		public float m00, m10, m20, m30;
		public float m01, m11, m21, m31;
		public float m02, m12, m22, m32;
		public float m03, m13, m23, m33;

		public static Matrix4x4 identity
		{
			get
			{
				Matrix4x4 m = new Matrix4x4();
				m.m00 = m.m11 = m.m22 = m.m33 = 1f;
				return m;
			}
		}

		/// <summary>Column-major copy of the sixteen elements.</summary>
		float[] ToArray()
		{
			return new[] { m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33 };
		}

		static Matrix4x4 FromArray(float[] a)
		{
			Matrix4x4 m;
			m.m00 = a[0]; m.m10 = a[1]; m.m20 = a[2]; m.m30 = a[3];
			m.m01 = a[4]; m.m11 = a[5]; m.m21 = a[6]; m.m31 = a[7];
			m.m02 = a[8]; m.m12 = a[9]; m.m22 = a[10]; m.m32 = a[11];
			m.m03 = a[12]; m.m13 = a[13]; m.m23 = a[14]; m.m33 = a[15];
			return m;
		}

		public Vector4 GetColumn(int index)
		{
			float[] a = ToArray();
			return new Vector4(a[index * 4], a[index * 4 + 1], a[index * 4 + 2], a[index * 4 + 3]);
		}

		public void SetColumn(int index, Vector4 column)
		{
			float[] a = ToArray();
			a[index * 4] = column.x;
			a[index * 4 + 1] = column.y;
			a[index * 4 + 2] = column.z;
			a[index * 4 + 3] = column.w;
			this = FromArray(a);
		}

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Matrix4x4 m = new Matrix4x4();
			m.SetColumn(0, q * new Vector3(s.x, 0f, 0f));
			m.SetColumn(1, q * new Vector3(0f, s.y, 0f));
			m.SetColumn(2, q * new Vector3(0f, 0f, s.z));
			m.SetColumn(3, new Vector4(pos.x, pos.y, pos.z, 1f));
			return m;
		}

		/// <summary>The inverse by cofactors; a singular matrix gives the zero matrix, as in the engine.</summary>
		public Matrix4x4 inverse
		{
			get
			{
				float[] a = ToArray();
				float[] inv = new float[16];
				float det = 0f;
				for (int i = 0; i < 16; i++)
				{
					int r = i % 4, c = i / 4;
					// inv[row r, col c] = cofactor of element (c, r) / det
					inv[i] = Cofactor(a, c, r);
				}
				for (int c = 0; c < 4; c++)
				{
					det += a[c * 4] * inv[c];
				}
				if (det == 0f)
				{
					return new Matrix4x4();
				}
				for (int i = 0; i < 16; i++)
				{
					inv[i] /= det;
				}
				return FromArray(inv);
			}
		}

		/// <summary>Signed minor of element (row, col) of a column-major 4x4 array.</summary>
		static float Cofactor(float[] a, int row, int col)
		{
			float[] m = new float[9];
			int k = 0;
			for (int c = 0; c < 4; c++)
			{
				for (int r = 0; r < 4; r++)
				{
					if (r != row && c != col)
					{
						m[k++] = a[c * 4 + r];
					}
				}
			}
			float minor = m[0] * (m[4] * m[8] - m[7] * m[5]) - m[3] * (m[1] * m[8] - m[7] * m[2]) + m[6] * (m[1] * m[5] - m[4] * m[2]);
			return (row + col) % 2 == 0 ? minor : -minor;
		}

		public Vector3 MultiplyPoint(Vector3 v)
		{
			Vector3 p = MultiplyPoint3x4(v);
			float w = 1f / (m30 * v.x + m31 * v.y + m32 * v.z + m33);
			return p * w;
		}

		public Vector3 MultiplyPoint3x4(Vector3 v)
		{
			return MultiplyVector(v) + new Vector3(m03, m13, m23);
		}

		public Vector3 MultiplyVector(Vector3 v)
		{
			return new Vector3(
				m00 * v.x + m01 * v.y + m02 * v.z,
				m10 * v.x + m11 * v.y + m12 * v.z,
				m20 * v.x + m21 * v.y + m22 * v.z);
		}

		public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs)
		{
			float[] a = lhs.ToArray(), b = rhs.ToArray(), p = new float[16];
			for (int c = 0; c < 4; c++)
			{
				for (int r = 0; r < 4; r++)
				{
					for (int k = 0; k < 4; k++)
					{
						p[c * 4 + r] += a[k * 4 + r] * b[c * 4 + k];
					}
				}
			}
			return FromArray(p);
		}
	}
}
