// Stand-in for the engine's UnityEngine.Color32 (an RGBA colour of bytes): the game only hands arrays of it to
// Mesh.colors32 and reads no channel, so it holds none here.
namespace UnityEngine
{
	public struct Color32
	{
	}
}
