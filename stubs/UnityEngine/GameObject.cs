// Stand-in for UnityEngine.GameObject: holds its components (the Transform first), its active flag, tag and layer,
// and finds components and receivers as the engine does. Activation and the message methods go through EngineLoop.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene, keepOnLoad;
		bool active = true;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			inScene = !EngineLoop.creatingAsset;
			if (inScene)
				EngineLoop.gameObjects.Add(this);
			AddComponent(typeof(Transform));
			foreach (Type t in components)
				AddComponent(t);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is accepted as a tag here, and FindGameObjectWithTag simply gives null for an
		/// unknown one, unlike Unity, which rejects tags missing from the project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is stored as the layer here, unlike Unity, which reports an error for a layer
		/// outside 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public bool isStatic { get; set; }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>In a scene (not an asset), active and not destroyed: the engine sends it messages.</summary>
		internal bool IsLive { get { return inScene && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			bool was = IsLive;
			active = value;
			EngineLoop.ActivationChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { r.m_Type0, r.m_Type1 })
					if (req != null && !req.IsAbstract && GetComponent(req) == null)
						AddComponent(req);
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.owner = this;
			EngineLoop.FillSerialized(c);
			components.Add(c);
			EngineLoop.Added(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t)
					return t;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T[] GetComponents<T>() { return Collect<T>(false, true, false).ToArray(); }

		public Component[] GetComponents(Type type)
		{
			return components.FindAll(c => type.IsInstanceOfType(c)).ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			List<T> found = Collect<T>(false, false, true);
			return found.Count > 0 ? found[0] : default(T);
		}

		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			foreach (Component c in Collect<Component>(includeInactive, false, false))
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect<T>(includeInactive, false, false).ToArray(); }

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() is T found)
					return found;
			return default(T);
		}

		List<T> Collect<T>(bool includeInactive, bool selfOnly, bool firstOnly)
		{
			var found = new List<T>();
			Collect(this, found, includeInactive, selfOnly, firstOnly);
			return found;
		}

		static void Collect<T>(GameObject go, List<T> found, bool includeInactive, bool selfOnly, bool firstOnly)
		{
			if (!selfOnly && !includeInactive && !go.activeInHierarchy)
				return;
			foreach (Component c in go.components)
				if (c is T t)
				{
					found.Add(t);
					if (firstOnly)
						return;
				}
			if (selfOnly)
				return;
			foreach (Transform child in go.transform.children)
			{
				Collect(child.gameObject, found, includeInactive, false, firstOnly);
				if (firstOnly && found.Count > 0)
					return;
			}
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Receive(new List<GameObject> { this }, methodName, value, options);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			var targets = new List<GameObject>();
			foreach (Transform t in Collect<Transform>(false, false, false))
				targets.Add(t.gameObject);
			Receive(targets, methodName, parameter, options);
		}

		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			var targets = new List<GameObject>();
			for (Transform t = transform; t != null; t = t.parent)
				targets.Add(t.gameObject);
			Receive(targets, methodName, value, options);
		}

		static void Receive(List<GameObject> targets, string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject go in targets)
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour)
							received |= EngineLoop.Call(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			string[] path = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject go in EngineLoop.gameObjects)
				if (go.IsLive && go.name == path[0] && (name[0] != '/' || go.transform.parent == null))
				{
					Transform t = path.Length == 1 ? go.transform : go.transform.Find(path[1]);
					if (t != null && t.gameObject.IsLive)
						return t.gameObject;
				}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return EngineLoop.gameObjects.Find(go => go.tag == tag && go.IsLive);
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			var go = new GameObject(type.ToString(), typeof(MeshFilter), typeof(MeshRenderer));
			go.AddComponent(type == PrimitiveType.Sphere ? typeof(SphereCollider) : typeof(BoxCollider));
			// The mesh is a new one carrying only the primitive's name, unlike Unity, which gives
			// the object its built-in primitive mesh.
			go.GetComponent<MeshFilter>().sharedMesh = new Mesh { name = type.ToString() };
			return go;
		}
	}
}
