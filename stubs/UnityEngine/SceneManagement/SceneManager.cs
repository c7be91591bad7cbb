// Stand-in for UnityEngine.SceneManagement: scenes are not written here, so a loaded scene is empty; the manager
// raises sceneLoaded when EngineLoop finishes a load (Application.LoadLevel*).
using System;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		internal static void Loaded(string name, bool additive)
		{
			sceneLoaded?.Invoke(new Scene { name = name }, additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
		}
	}
}
