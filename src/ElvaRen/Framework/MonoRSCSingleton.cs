/*
 * Keeps one instance per T, C pair, cloned from the Resources prefab at the path a new C reports.
 * Instance and Create make the clone only when none exists, keep root clones across scene loads,
 * and make nothing once an instance has been destroyed.
 */
using System;

using UnityEngine;


namespace ElvaRen.Framework
{
	public class MonoRSCSingleton<T, C> : MonoBehaviour where T : MonoBehaviour where C : struct, SingletonCreator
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
				return;
			}
			// Relies on Instantiate running the clone's Awake, which stores it as instance before
			// the next line reads it.
			UnityEngine.Object.Instantiate(LoadFromResources());
			instance.gameObject.name = "_" + typeof(T).Name;
			if (instance.transform.parent == null)
			{
				UnityEngine.Object.DontDestroyOnLoad(instance.gameObject);
			}
		}

		protected static T LoadFromResources()
		{
			C creator = new C();
			return Resources.Load(creator.ResourcePath, typeof(T)) as T;
		}

		protected virtual void Awake()
		{
			instance = this as T;
		}
	}
}
