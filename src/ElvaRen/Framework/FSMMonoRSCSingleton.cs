/*
 * A state-machine behaviour that is also a lazily created, scene-surviving singleton built from a
 * prefab in Resources. Reading Instance or calling Create loads the prefab of type T from the path
 * that a default C reports, instantiates it, and relies on the new copy's Awake to store itself in
 * the static field. Once any copy is destroyed, a static flag blocks every later creation, so
 * Instance then returns null.
 */
using UnityEngine;

namespace ElvaRen.Framework
{
	public class FSMMonoRSCSingleton<T, C> : FSMMonoBehaviour where T : MonoBehaviour where C : struct, SingletonCreator
	{
		private static T instance;
		/// <summary>
		/// Static per closed generic type, so each T and C pair keeps its own flag; it is never
		/// cleared.
		/// </summary>
		private static bool hasBeenDestroyed = false;
		public static bool IsLoaded
		{
			get { return instance != null; }
		}

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					CreateSingleton();
				}

				return instance;
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			hasBeenDestroyed = true;
		}

		public static void Create()
		{
			if (instance != null)
			{
				Debug.LogWarning("Singleton Instance " + typeof (T).Name + " was allready created");
				return;
			}

			CreateSingleton();
		}

		private static void CreateSingleton()
		{
			if (hasBeenDestroyed)
			{
				Debug.LogWarning("Something is trying to use the " + typeof (T).Name + " AFTER it has been destroyed!!");
				return;
			}

			C creator = default (C);
			var prefab = Resources.Load(creator.ResourcePath, typeof(T)) as T;
			Object.Instantiate(prefab);
			// Instantiate runs Awake on the new copy, and Awake is what fills instance; the return
			// value of Instantiate is not used.
			instance.gameObject.name = "_" + typeof (T).Name;
			// Keeps the singleton alive across scene loads, so it is torn down only by an explicit
			// destroy, after which creation is refused.
			DontDestroyOnLoad(instance.gameObject);
		}

		protected virtual void Awake()
		{
			instance = this as T;
		}
	}
}
