// Stand-in for the engine's UnityEngine.LayerMask: a 32-bit layer mask converting to and from int. Layer names are
// the engine's built-in ones only; the project's own layers live in project settings, which are not here, so their
// names give -1 as an unknown name does in the engine.
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] builtInLayers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

		int m_Mask;

		public int value
		{
			get { return m_Mask; }
			set { m_Mask = value; }
		}

		public static int NameToLayer(string layerName)
		{
			return Array.IndexOf(builtInLayers, layerName);
		}

		public static implicit operator int(LayerMask mask)
		{
			return mask.m_Mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.m_Mask = intVal;
			return mask;
		}
	}
}
