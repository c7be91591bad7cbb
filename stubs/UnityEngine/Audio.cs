// Stand-in for the engine's audio components: no sound; they keep the values set on them.
namespace UnityEngine
{
	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	public class AudioReverbZone : Behaviour
	{
		public float minDistance { get; set; } = 10f;
	}
}
