// Stand-in for the engine's UnityEngine.Keyframe: one key of an AnimationCurve, its time and value (no tangents;
// the stand-in curve is linear between keys).
namespace UnityEngine
{
	public struct Keyframe
	{
		public float time;
		public float value;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
		}
	}
}
