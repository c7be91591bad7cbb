using UnityEngine;

namespace ElvaRen.Framework {
	public class DontDestroyOnLoad : MonoBehaviour
	{
		public DontDestroyOnLoad()
		{

		}

		/// <summary>
		/// Marks this object as not destroyed on scene load when it is a root object.
		/// </summary>
		void Awake()
		{
			// DontDestroyOnLoad works only on root objects, so child objects are left alone.
			if (transform.parent == null)
			{
				DontDestroyOnLoad(gameObject);
			}
		}
	}
}
