// Stand-in for UnityEngine.ParticleSystem: emits nothing; keeps its settings and whether (and since when) it plays.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		float startedAt;
		bool playing;

		public bool enableEmission { get; set; } = true;
		public float emissionRate { get; set; } = 10f;
		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public float time { get; set; }
		public bool isPlaying { get { return playing; } }

		public void Play()
		{
			playing = true;
			startedAt = Time.time;
			time = 0f;
		}

		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { playing = false; }
		public void Simulate(float t) { time = t; }

		public bool IsAlive(bool withChildren)
		{
			return playing && (loop || Time.time - startedAt < duration);
		}
	}
}
