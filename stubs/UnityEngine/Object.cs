// Stand-in for UnityEngine.Object (the engine is not available here). Keeps names and instance ids, destroys at
// the end of the frame (or at once), clones GameObject trees for Instantiate and answers the engine's null:
// a destroyed object compares equal to null and converts to false. The work is done by EngineLoop.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		int id = ++lastId;
		string objectName = "";
		internal bool destroyed;

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return objectName; }
		internal virtual void SetName(string value) { objectName = value; }

		internal Object CloneObject()
		{
			var copy = (Object)MemberwiseClone();
			copy.id = ++lastId;
			return copy;
		}

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID() { return id; }

		public override int GetHashCode() { return id; }

		public override bool Equals(object other)
		{
			if (other is Object o)
				return this == o;
			return other == null && destroyed;
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			bool xa = Alive(x), ya = Alive(y);
			return xa && ya ? ReferenceEquals(x, y) : xa == ya;
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object o) { return Alive(o); }

		public static void Destroy(Object obj)
		{
			if (Alive(obj))
				EngineLoop.DestroyLater(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (Alive(obj))
				EngineLoop.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
				go.keepOnLoad = true;
		}

		public static Object Instantiate(Object original) { return EngineLoop.Clone(original, null, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return EngineLoop.Clone(original, position, rotation);
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)EngineLoop.Clone(original, null, null); }

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = EngineLoop.FindAll(type);
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
				result.SetValue(found[i], i);
			return (Object[])result;
		}
	}
}
