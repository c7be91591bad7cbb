// Stand-in for UnityEngine.ParticleSystem: emits nothing; keeps its settings and whether it plays (a looping system
// is alive while it plays).
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		bool playing;

		public bool enableEmission { get; set; } = true;
		public float emissionRate { get; set; } = 10f;
		public float duration { get; set; } = 5f;
		public float time { get; set; }

		public void Play()
		{
			playing = true;
			time = 0f;
		}

		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { playing = false; }
		public void Simulate(float t) { time = t; }

		public bool IsAlive(bool withChildren) { return playing; }
	}
}
