// Stand-in for the engine's UnityEngine.Bounds: an axis-aligned box kept as centre and half-size, as in the engine.
namespace UnityEngine
{
	public struct Bounds
	{
		Vector3 m_Center;
		Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			m_Center = center;
			m_Extents = size * 0.5f;
		}

		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}

		public Vector3 size
		{
			get { return m_Extents * 2f; }
			set { m_Extents = value * 0.5f; }
		}

		/// <summary>
		/// Unity's extents can also be set; here it is read-only.
		/// </summary>
		public Vector3 extents
		{
			get { return m_Extents; }
		}

		public Vector3 min
		{
			get { return m_Center - m_Extents; }
			set { SetMinMax(value, max); }
		}

		public Vector3 max
		{
			get { return m_Center + m_Extents; }
			set { SetMinMax(min, value); }
		}

		void SetMinMax(Vector3 min, Vector3 max)
		{
			m_Extents = (max - min) * 0.5f;
			m_Center = min + m_Extents;
		}

		public bool Contains(Vector3 point)
		{
			Vector3 lo = min, hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}

		public void Encapsulate(Vector3 point)
		{
			SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
		}
	}
}
