// Stand-in for the engine's UnityEngine.AnimationCurve: keys in time order, evaluated linearly between them and
// held at the first and last key outside them (the engine's default clamp). The engine's tangents are not modelled.
// Serializable, as the engine serializes it: a curve field of a component or asset is never null.
namespace UnityEngine
{
	[System.Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys = new Keyframe[0];

		public int length { get { return keys.Length; } }

		public Keyframe this[int index] { get { return keys[index]; } }

		public float Evaluate(float time)
		{
			if (keys.Length == 0)
			{
				return 0f;
			}
			if (time <= keys[0].time)
			{
				return keys[0].value;
			}
			for (int i = 1; i < keys.Length; i++)
			{
				if (time < keys[i].time)
				{
					Keyframe a = keys[i - 1], b = keys[i];
					return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
				}
			}
			return keys[keys.Length - 1].value;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve { keys = new[] { new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd) } };
		}
	}
}
