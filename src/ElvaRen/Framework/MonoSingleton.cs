/*
 * Lazily creates one instance of component T on a new GameObject named after T, kept across scene
 * loads when it is a root. Any instance's Awake, including one placed in a scene, overwrites the
 * static reference. Once an instance is destroyed, later creation attempts log a warning and make
 * nothing.
 */
using System;

using UnityEngine;


namespace ElvaRen.Framework
{
	public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T instance;

		private static bool hasBeenDestroyed = false;
		public static bool IsLoaded
		{
			get { return instance != null; }
		}

		public static T Instance
		{
			get {   if (instance == null)
				{
					CreateSingleton();
				}
				return instance;
			}
		}

		protected virtual void OnDestroy()
		{
			hasBeenDestroyed = true;
		}

		public static void Create()
		{
			if (instance != null)
			{
				return;
			}
			CreateSingleton();
		}

		private static void CreateSingleton()
		{
			if (hasBeenDestroyed) {
				Debug.LogWarning("Something is trying to use the "+typeof(T).Name+" AFTER it has been destroyed!!");
				return;
			}
			GameObject go = new GameObject();
			instance = go.AddComponent<T>();
			go.name = "_" + typeof(T).Name;
			if (instance.transform.parent == null)
			{
				UnityEngine.Object.DontDestroyOnLoad(go);
			}
		}

		protected virtual void Awake()
		{
			instance = this as T;
		}
	}
}
