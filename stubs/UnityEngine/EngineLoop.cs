// Stand-in for the engine's player loop (no engine is available here). The host or a test drives it:
// EngineLoop.Frame(deltaTime) advances Time and runs one frame: Start for newly enabled behaviours, FixedUpdate
// steps, Update, coroutines, LateUpdate, end-of-frame coroutines, deferred Destroy calls and scene loads.
// EngineLoop.Pause/Focus/Quit pass the application events on; EngineLoop.Reset() destroys every object and resets
// Time and the scene state between tests. Message methods are found by reflection, public or not, inherited or not.
// Nothing runs on a thread of its own.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		internal static readonly List<GameObject> gameObjects = new List<GameObject>();
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		static readonly List<ScriptableObject> scriptables = new List<ScriptableObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		internal static bool creatingAsset;
		static float fixedTime;
		static int fixedSteps;

		public static void Frame(float deltaTime)
		{
			Time.unscaledDeltaTime = deltaTime;
			Time.realtimeSinceStartup += deltaTime;
			float scaled = Math.Min(deltaTime, Time.maximumDeltaTime) * Time.timeScale;
			Time.time += scaled;
			Time.frameCount++;
			Time.deltaTime = Time.fixedDeltaTime;
			while (Time.fixedDeltaTime > 0 && fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				fixedTime += Time.fixedDeltaTime;
				RunStarts();
				Broadcast("FixedUpdate");
				fixedSteps++;
				RunCoroutines(typeof(WaitForFixedUpdate));
			}
			Time.deltaTime = scaled;
			RunStarts();
			Broadcast("Update");
			RunCoroutines(null);
			RunStarts();
			Broadcast("LateUpdate");
			RunDestroys();
			RunCoroutines(typeof(WaitForEndOfFrame));
			RunDestroys();
			RunLoads();
		}

		public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused); }
		public static void Focus(bool focused) { Broadcast("OnApplicationFocus", focused); }

		public static void Quit()
		{
			Broadcast("OnApplicationQuit");
			DestroyAll();
		}

		public static void Reset()
		{
			DestroyAll();
			toDestroy.Clear();
			loads.Clear();
			coroutines.Clear();
			Resources.cache.Clear();
			Application.loadedLevelName = "";
			fixedTime = 0;
			fixedSteps = 0;
			Time.deltaTime = Time.unscaledDeltaTime = Time.time = Time.realtimeSinceStartup = 0;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			Time.maximumDeltaTime = 1f / 3f;
		}

		static void DestroyAll()
		{
			foreach (GameObject go in gameObjects.ToArray())
				if (go.transform.parent == null)
					DestroyNow(go);
			foreach (ScriptableObject so in scriptables.ToArray())
				DestroyNow(so);
		}

		static void Broadcast(string message, params object[] args)
		{
			foreach (Behaviour b in behaviours.ToArray())
				if (b.onEnableSent && (b.started || message.StartsWith("OnApplication")))
					Send(b, message, args);
		}

		static void RunStarts()
		{
			foreach (Behaviour b in behaviours.ToArray())
				if (!b.started && b.onEnableSent)
				{
					b.started = true;
					Send(b, "Start");
				}
		}

		// Messages

		static MethodInfo Find(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			if (methods.TryGetValue(key, out MethodInfo found))
				return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == argCount)
						found = m;
			return methods[key] = found;
		}

		static bool Send(Object target, string name, params object[] args)
		{
			MethodInfo m = Find(target.GetType(), name, args.Length);
			if (m == null)
				return false;
			try
			{
				if (m.Invoke(target, args) is IEnumerator routine && target is MonoBehaviour mb)
					mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		/// <summary>SendMessage's call: a method taking the value, or one taking nothing.</summary>
		internal static bool Call(Component target, string name, object value)
		{
			MethodInfo m = Find(target.GetType(), name, 1);
			if (m == null)
				return Send(target, name);
			Type wanted = m.GetParameters()[0].ParameterType;
			if (value is AnimationEvent e && !wanted.IsInstanceOfType(e))
				value = wanted == typeof(string) ? e.stringParameter : wanted == typeof(float) ? e.floatParameter
					: wanted == typeof(int) ? (object)e.intParameter : e.objectReferenceParameter;
			return Send(target, name, value);
		}

		// Activation

		internal static void Added(Component c)
		{
			if (!(c is Behaviour b) || !c.owner.inScene)
				return;
			behaviours.Add(b);
			if (c.owner.IsLive)
			{
				b.awoken = true;
				Send(b, "Awake");
				if (b.enabled && c.owner.IsLive && !b.destroyed)
					Enable(b);
			}
		}

		internal static void Created(ScriptableObject so)
		{
			scriptables.Add(so);
			Send(so, "Awake");
			Send(so, "OnEnable");
		}

		internal static void ActivationChanged(GameObject go, bool wasLive)
		{
			if (go.IsLive == wasLive)
				return;
			if (wasLive)
				Deactivate(go);
			else
				Activate(go);
		}

		static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is Behaviour b && !b.destroyed && go.IsLive)
				{
					if (!b.awoken)
					{
						b.awoken = true;
						Send(b, "Awake");
					}
					if (b.enabled && go.IsLive && !b.destroyed)
						Enable(b);
				}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.IsLive)
					Activate(child.gameObject);
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
				if (c is Behaviour b)
				{
					Disable(b);
					StopCoroutines(b);
				}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf)
					Deactivate(child.gameObject);
		}

		internal static void Enable(Behaviour b)
		{
			if (b.onEnableSent)
				return;
			b.onEnableSent = true;
			Send(b, "OnEnable");
		}

		internal static void Disable(Behaviour b)
		{
			if (!b.onEnableSent)
				return;
			b.onEnableSent = false;
			Send(b, "OnDisable");
		}

		// Destruction

		internal static void DestroyLater(Object obj) { toDestroy.Add(obj); }

		static void RunDestroys()
		{
			Object[] due = toDestroy.ToArray();
			toDestroy.Clear();
			foreach (Object obj in due)
				if (obj)
					DestroyNow(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			if (obj is GameObject go)
			{
				if (go.IsLive)
					Deactivate(go);
				go.transform.parent?.children.Remove(go.transform);
				Teardown(go);
			}
			else if (obj is Transform)
				Debug.LogError("Destroying the transform component is not allowed.");
			else if (obj is Component c)
			{
				if (c is Behaviour b)
				{
					Disable(b);
					StopCoroutines(b);
				}
				c.owner.components.Remove(c);
				Teardown(c);
			}
			else
			{
				if (obj is ScriptableObject so && scriptables.Remove(so))
					Send(so, "OnDisable");
				Teardown(obj);
			}
		}

		static void Teardown(Object obj)
		{
			if (obj is GameObject go)
			{
				gameObjects.Remove(go);
				foreach (Component c in go.components.ToArray())
					Teardown(c);
				foreach (Transform child in go.transform.children.ToArray())
					Teardown(child.gameObject);
			}
			else if (obj is Behaviour b)
			{
				behaviours.Remove(b);
				StopCoroutines(b);
				if (b.awoken)
					Send(b, "OnDestroy");
			}
			else if (obj is ScriptableObject)
				Send(obj, "OnDestroy");
			obj.destroyed = true;
		}

		// Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}

		static void StopCoroutines(Behaviour owner)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == (object)owner)
					co.done = true;
		}

		static void Step(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					co.done = true;
					return;
				}
				if (!more)
				{
					co.stack.Pop();
					co.done = co.stack.Count == 0;
					continue;
				}
				if (top.Current is IEnumerator nested)
				{
					co.stack.Push(nested);
					continue;
				}
				co.wait = top.Current;
				co.frame = co.wait is WaitForFixedUpdate ? fixedSteps : Time.frameCount;
				if (co.wait is WaitForSeconds seconds)
					co.until = Time.time + seconds.seconds;
				return;
			}
		}

		/// <summary>Resumes the coroutines waiting for this point of the frame: WaitForFixedUpdate, WaitForEndOfFrame,
		/// or (null) everything else, once a later frame has come and its condition holds.</summary>
		static void RunCoroutines(Type point)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || !co.owner || !co.owner.gameObject.IsLive)
				{
					co.done = true;
					continue;
				}
				object wait = co.wait;
				bool ready = wait is WaitForFixedUpdate ? point == typeof(WaitForFixedUpdate) && fixedSteps > co.frame
					: wait is WaitForEndOfFrame ? point == typeof(WaitForEndOfFrame)
					: point == null && Time.frameCount > co.frame && (wait is WaitForSeconds ? Time.time >= co.until
						: wait is AsyncOperation op ? op.isDone : wait is Coroutine other ? other.done : true);
				if (ready)
					Step(co);
			}
			coroutines.RemoveAll(co => co.done);
		}

		// Cloning and finding

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			var map = new Dictionary<Object, Object>();
			if (source == null)
			{
				Object copy = original is ScriptableObject ? (Object)Activator.CreateInstance(original.GetType(), true) : original.CloneObject();
				copy.name = original.name + "(Clone)";
				map[original] = copy;
				CopyFields(original, copy, map);
				if (copy is ScriptableObject so)
					Created(so);
				return copy;
			}
			GameObject root;
			creatingAsset = true;
			try
			{
				root = CloneTree(source, map);
			}
			finally
			{
				creatingAsset = false;
			}
			foreach (var pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			root.name = source.name + "(Clone)";
			if (position.HasValue)
				root.transform.position = position.Value;
			if (rotation.HasValue)
				root.transform.rotation = rotation.Value;
			EnterScene(root);
			if (root.IsLive)
				Activate(root);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name) { tag = source.tag, layer = source.layer, isStatic = source.isStatic, hideFlags = source.hideFlags };
			go.SetActive(source.activeSelf);
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
				if (!(c is Transform))
				{
					var copy = (Component)Activator.CreateInstance(c.GetType(), true);
					copy.owner = go;
					go.components.Add(copy);
					map[c] = copy;
				}
			foreach (Transform child in source.transform.children)
				CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
			return go;
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
				&& t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(all))
					if (t.Assembly == typeof(Object).Assembly || Serialized(f))
						f.SetValue(to, Remap(f.GetValue(from), map));
			if (from is Behaviour b)
				((Behaviour)to).enabled = b.enabled;
		}

		/// <summary>The engine's serializer leaves no serialized field of a [Serializable] class, an array or a list
		/// null: a component added or an asset created gets them new and empty, as a scene or prefab holds them.</summary>
		internal static void FillSerialized(object target, int depth = 0)
		{
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly && depth < 7; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(all))
				{
					Type type = f.FieldType;
					if (!Serialized(f) || f.GetValue(target) != null)
						continue;
					if (type.IsArray && type.GetArrayRank() == 1)
						f.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
					else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
						f.SetValue(target, Activator.CreateInstance(type));
					else if (type.IsClass && !type.IsAbstract && !type.IsGenericType && type.IsDefined(typeof(SerializableAttribute), false)
						&& type.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(type))
					{
						object value = type.GetConstructor(all, null, Type.EmptyTypes, null) != null
							? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
						FillSerialized(value, depth + 1);
						f.SetValue(target, value);
					}
				}
		}

		/// <summary>The fields the engine's serializer would copy: public or [SerializeField], not readonly or
		/// [NonSerialized], not delegates or dictionaries.</summary>
		static bool Serialized(FieldInfo f)
		{
			// Unlike Unity, the field's type is not checked: a public field of a class without
			// [Serializable], or of an interface type, is copied by Instantiate here, while Unity
			// leaves such a field as the clone's constructor set it.
			return (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
				&& !typeof(Delegate).IsAssignableFrom(f.FieldType) && !typeof(IDictionary).IsAssignableFrom(f.FieldType);
		}

		/// <summary>References into the cloned tree point at the clones; arrays and lists are copied.</summary>
		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
				return map.TryGetValue(o, out Object copy) ? copy : o;
			if (value is Array array && array.Rank == 1)
			{
				var result = (Array)array.Clone();
				for (int i = 0; i < result.Length; i++)
					if (result.GetValue(i) is Object element)
						result.SetValue(Remap(element, map), i);
				return result;
			}
			if (value is IDictionary dictionary && value.GetType().IsGenericType)
			{
				var result = (IDictionary)Activator.CreateInstance(value.GetType());
				foreach (DictionaryEntry entry in dictionary)
					result[entry.Key] = Remap(entry.Value, map);
				return result;
			}
			if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var result = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
					result.Add(Remap(item, map));
				return result;
			}
			// Any other value, including an instance of a [Serializable] class, is returned as is,
			// so original and clone share it; Unity's Instantiate gives the clone its own copy of
			// such an instance.
			return value;
		}

		static void EnterScene(GameObject go)
		{
			go.inScene = true;
			gameObjects.Add(go);
			foreach (Component c in go.components)
				if (c is Behaviour b)
					behaviours.Add(b);
			foreach (Transform child in go.transform.children)
				EnterScene(child.gameObject);
		}

		internal static List<Object> FindAll(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in gameObjects)
				if (go.IsLive)
				{
					if (type.IsInstanceOfType(go))
						found.Add(go);
					foreach (Component c in go.components)
						if (type.IsInstanceOfType(c))
							found.Add(c);
				}
			found.AddRange(scriptables.FindAll(type.IsInstanceOfType));
			return found;
		}

		// Scenes

		internal static AsyncOperation Load(string name, bool additive, int frames)
		{
			var op = new AsyncOperation { framesLeft = frames };
			op.complete = () =>
			{
				if (!additive)
				{
					foreach (GameObject go in gameObjects.ToArray())
						if (go.transform.parent == null && !go.keepOnLoad)
							DestroyNow(go);
					Application.loadedLevelName = name;
				}
				SceneManagement.SceneManager.Loaded(name, additive);
			};
			loads.Add(op);
			return op;
		}

		static void RunLoads()
		{
			foreach (AsyncOperation op in loads.ToArray())
			{
				if (op.framesLeft-- > 0)
				{
					// Unity's progress rises during the load; here it jumps to 0.9 while waiting
					// and to 1 when done.
					op.progress = 0.9f;
					return;
				}
				loads.Remove(op);
				op.complete();
				op.progress = 1f;
				op.isDone = true;
			}
		}
	}
}
