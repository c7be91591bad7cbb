// Stand-in for the engine's UnityEngine.Color32: an RGBA colour of bytes, here only carried by Mesh.colors32.
namespace UnityEngine
{
	public struct Color32
	{
		public byte r, g, b, a;
	}
}
