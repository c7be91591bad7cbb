// Stand-in for the engine's UnityEngine.Quaternion: the members the game calls, computed for real with the engine's
// conventions (left-handed; Euler applies z, then x, then y; LookRotation aims +z along forward with +y towards up).
using System;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		/// <summary>Euler angles in degrees (0..360) that Euler turns back into this rotation.</summary>
		public Vector3 eulerAngles
		{
			get
			{
				float m02 = 2f * (x * z + w * y), m22 = 1f - 2f * (x * x + y * y);
				float m10 = 2f * (x * y + w * z), m11 = 1f - 2f * (x * x + z * z), m12 = 2f * (y * z - w * x);
				float sinX = Mathf.Clamp(-m12, -1f, 1f);
				Vector3 e;
				e.x = (float)Math.Asin(sinX);
				if (Math.Abs(sinX) < 0.999999f)
				{
					e.y = (float)Math.Atan2(m02, m22);
					e.z = (float)Math.Atan2(m10, m11);
				}
				else
				{
					float m00 = 1f - 2f * (y * y + z * z), m20 = 2f * (x * z - w * y);
					e.y = (float)Math.Atan2(-m20, m00);
					e.z = 0f;
				}
				return new Vector3(Degrees360(e.x), Degrees360(e.y), Degrees360(e.z));
			}
		}

		static float Degrees360(float radians)
		{
			float d = radians * Mathf.Rad2Deg;
			return d < 0f ? d + 360f : d;
		}

		public void SetLookRotation(Vector3 view, Vector3 up)
		{
			this = LookRotation(view, up);
		}

		public static Quaternion Euler(Vector3 euler)
		{
			float hx = euler.x * Mathf.Deg2Rad * 0.5f, hy = euler.y * Mathf.Deg2Rad * 0.5f, hz = euler.z * Mathf.Deg2Rad * 0.5f;
			return new Quaternion(0f, (float)Math.Sin(hy), 0f, (float)Math.Cos(hy))
				* new Quaternion((float)Math.Sin(hx), 0f, 0f, (float)Math.Cos(hx))
				* new Quaternion(0f, 0f, (float)Math.Sin(hz), (float)Math.Cos(hz));
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			axis = axis.normalized;
			if (axis == Vector3.zero)
			{
				return identity;
			}
			float half = angle * Mathf.Deg2Rad * 0.5f;
			float s = (float)Math.Sin(half);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
		}

		public static Quaternion LookRotation(Vector3 forward)
		{
			return LookRotation(forward, Vector3.up);
		}

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			forward = forward.normalized;
			// A zero forward gives identity with no message, whereas Unity logs that the look
			// rotation viewing vector is zero.
			if (forward == Vector3.zero)
			{
				return identity;
			}
			Vector3 right = Vector3.Cross(upwards, forward).normalized;
			if (right == Vector3.zero)
			{
				return FromToRotation(Vector3.forward, forward);
			}
			Vector3 up = Vector3.Cross(forward, right);
			return FromMatrix(right.x, up.x, forward.x, right.y, up.y, forward.y, right.z, up.z, forward.z);
		}

		/// <summary>The rotation of an orthonormal 3x3 matrix given row by row.</summary>
		internal static Quaternion FromMatrix(float m00, float m01, float m02, float m10, float m11, float m12, float m20, float m21, float m22)
		{
			float trace = m00 + m11 + m22;
			if (trace > 0f)
			{
				float s = (float)Math.Sqrt(trace + 1f) * 2f;
				return new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			}
			if (m00 > m11 && m00 > m22)
			{
				float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
				return new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			if (m11 > m22)
			{
				float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
				return new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			float t = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
			return new Quaternion((m02 + m20) / t, (m12 + m21) / t, 0.25f * t, (m10 - m01) / t);
		}

		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			Vector3 from = fromDirection.normalized, to = toDirection.normalized;
			float d = Vector3.Dot(from, to);
			if (d < -0.999999f)
			{
				Vector3 axis = Vector3.Cross(from, Math.Abs(from.x) < 0.9f ? Vector3.right : Vector3.up).normalized;
				return new Quaternion(axis.x, axis.y, axis.z, 0f);
			}
			Vector3 c = Vector3.Cross(from, to);
			return Normalize(new Quaternion(c.x, c.y, c.z, 1f + d));
		}

		public static Quaternion Inverse(Quaternion rotation)
		{
			return new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w);
		}

		public static float Dot(Quaternion a, Quaternion b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		}

		/// <summary>Angle in degrees between two rotations.</summary>
		static float Angle(Quaternion a, Quaternion b)
		{
			float dot = Math.Min(Math.Abs(Dot(a, b)), 1f);
			return dot > 0.999999f ? 0f : (float)Math.Acos(dot) * 2f * Mathf.Rad2Deg;
		}

		public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
		{
			float angle = Angle(from, to);
			return angle == 0f ? to : SlerpUnclamped(from, to, Math.Min(1f, maxDegreesDelta / angle));
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			return SlerpUnclamped(a, b, Mathf.Clamp01(t));
		}

		static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			float cos = Dot(a, b);
			if (cos < 0f)
			{
				cos = -cos;
				b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			}
			if (cos > 0.9995f)
			{
				return Normalize(Blend(a, 1f - t, b, t));
			}
			double theta = Math.Acos(cos), sin = Math.Sin(theta);
			return Blend(a, (float)(Math.Sin((1f - t) * theta) / sin), b, (float)(Math.Sin(t * theta) / sin));
		}

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			return Normalize(Blend(a, 1f - t, b, Dot(a, b) < 0f ? -t : t));
		}

		static Quaternion Blend(Quaternion a, float wa, Quaternion b, float wb)
		{
			return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
		}

		static Quaternion Normalize(Quaternion q)
		{
			float mag = (float)Math.Sqrt(Dot(q, q));
			return mag < Mathf.Epsilon ? identity : new Quaternion(q.x / mag, q.y / mag, q.z / mag, q.w / mag);
		}

		public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
		{
			return new Quaternion(
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			float x2 = rotation.x * 2f, y2 = rotation.y * 2f, z2 = rotation.z * 2f;
			float xx = rotation.x * x2, yy = rotation.y * y2, zz = rotation.z * z2;
			float xy = rotation.x * y2, xz = rotation.x * z2, yz = rotation.y * z2;
			float wx = rotation.w * x2, wy = rotation.w * y2, wz = rotation.w * z2;
			return new Vector3(
				(1f - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z,
				(xy + wz) * point.x + (1f - (xx + zz)) * point.y + (yz - wx) * point.z,
				(xz - wy) * point.x + (yz + wx) * point.y + (1f - (xx + yy)) * point.z);
		}	}
}
