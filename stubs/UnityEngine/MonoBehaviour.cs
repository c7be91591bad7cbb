// Stand-in for UnityEngine.MonoBehaviour: declares none of the message methods (EngineLoop finds the game's own by
// reflection, as the engine does) and starts coroutines, which EngineLoop steps each frame.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.IsLive)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return EngineLoop.StartCoroutine(this, routine);
		}
	}
}
