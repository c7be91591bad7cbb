// Stand-in for UnityEngine.Resources. Reads what the game ships under src/Resources (copied to Resources/ next to the
// program): a .json file whose top level has a "$type" naming a ScriptableObject or component type is that asset, its
// fields set from the file (a string where an engine object is expected is loaded as a resource path, or is a part of
// the prefab itself when it starts with "./"); a prefab's "$components" and "$children" give further components and
// child objects. What isn't
// shipped: a texture, an animation clip or a prefab (a GameObject outside the scene holding a fresh component of the
// requested type) is a blank placeholder; anything else is null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = Path.Combine(Root, path + ".json");
			string key = File.Exists(file) ? file : path + "|" + systemTypeInstance.FullName;
			if (!cache.TryGetValue(key, out Object asset))
				asset = cache[key] = key == file ? Read(file) : Placeholder(Path.GetFileName(path), systemTypeInstance);
			return Pick(asset, systemTypeInstance);
		}

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			string folder = Path.Combine(Root, path);
			if (!Directory.Exists(folder))
				return new Object[0];
			return Directory.GetFiles(folder, "*.json").OrderBy(f => f)
				.Select(f => Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)), systemTypeInstance))
				.Where(o => o != null).ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }

		static Object Read(string file)
		{
			string name = Path.GetFileNameWithoutExtension(file);
			JObject json = JToken.Parse(File.ReadAllText(file)) as JObject;
			Type type = FindType((string)json?["$type"]);
			if (type == null)
				return null;
			var serializer = JsonSerializer.Create(new JsonSerializerSettings { ContractResolver = new FieldResolver(), Converters = { new ResourceReference() } });
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				ScriptableObject asset = ScriptableObject.CreateInstance(type);
				asset.name = name;
				serializer.Populate(Fields(json).CreateReader(), asset);
				return asset;
			}
			var parts = new List<(JObject, Component)>();
			GameObject prefab = Part(name, json, null, parts);
			GameObject outer = building;
			building = prefab;
			try
			{
				foreach (var (fields, component) in parts)
					serializer.Populate(Fields(fields).CreateReader(), component);
			}
			finally
			{
				building = outer;
			}
			return prefab;
		}

		/// <summary>The prefab whose fields are being read: "./a/b" names its descendant a/b.</summary>
		static GameObject building;

		/// <summary>A GameObject of a prefab: the component its "$type" names, the further "$components" (each with its
		/// own "$type" and fields) and the "$children" (each named by "$name", or else its "$type", and built the same
		/// way).</summary>
		static GameObject Part(string name, JObject json, Transform parent, List<(JObject, Component)> parts)
		{
			GameObject go = Prefab(name, null);
			go.transform.SetParent(parent, false);
			foreach (JObject part in new[] { json }.Concat(((json["$components"] as JArray) ?? new JArray()).Cast<JObject>()))
				if (FindType((string)part["$type"]) is Type type && type != typeof(Transform))
					parts.Add((part, go.GetComponent(type) ?? go.AddComponent(type)));
			foreach (JObject child in (json["$children"] as JArray) ?? new JArray())
				Part((string)child["$name"] ?? (string)child["$type"], child, go.transform, parts);
			return go;
		}

		static JObject Fields(JObject json)
		{
			var fields = new JObject(json);
			foreach (string key in new[] { "$type", "$name", "$components", "$children" })
				fields.Remove(key);
			return fields;
		}

		/// <summary>A ScriptableObject or component type by full or plain name, from any loaded assembly.</summary>
		static Type FindType(string name)
		{
			if (name == null)
				return null;
			var types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
			{
				try { return a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
			}).Where(t => typeof(ScriptableObject).IsAssignableFrom(t) || typeof(Component).IsAssignableFrom(t)).ToList();
			return types.Find(t => t.FullName == name) ?? types.Find(t => t.Name == name);
		}

		static Object Placeholder(string name, Type type)
		{
			if (typeof(Texture).IsAssignableFrom(type))
				return new Texture2D(2, 2) { name = name };
			if (type == typeof(AnimationClip))
				return new AnimationClip { name = name };
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
				return Prefab(name, type == typeof(Object) || type == typeof(GameObject) ? null : type);
			return null;
		}

		static GameObject Prefab(string name, Type component)
		{
			EngineLoop.creatingAsset = true;
			try
			{
				var go = new GameObject(name);
				if (component != null && component != typeof(Transform))
					go.AddComponent(component);
				return go;
			}
			finally
			{
				EngineLoop.creatingAsset = false;
			}
		}

		static Object Pick(Object asset, Type type)
		{
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(type))
				return go.GetComponent(type);
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		/// <summary>Fields as the engine's serializer sees them: public or [SerializeField].</summary>
		class FieldResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				var fields = new List<MemberInfo>();
				for (Type t = objectType; t != null && t != typeof(Object); t = t.BaseType)
					fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(f => !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))));
				return fields;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				property.Readable = property.Writable = true;
				// A list in the file replaces the field's default one instead of adding to it, as the engine reads it.
				if (typeof(System.Collections.IList).IsAssignableFrom(property.PropertyType))
					property.ObjectCreationHandling = ObjectCreationHandling.Replace;
				return property;
			}
		}

		/// <summary>An engine object named by its resource path.</summary>
		class ResourceReference : JsonConverter
		{
			public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }
			public override bool CanWrite { get { return false; } }

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				if (reader.TokenType != JsonToken.String)
					return null;
				string path = (string)reader.Value;
				if (!path.StartsWith("./"))
					return Load(path, objectType);
				Transform part = building.transform.Find(path.Substring(2));
				return objectType == typeof(GameObject) ? part.gameObject : (object)part.GetComponent(objectType);
			}

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { }
		}
	}
}
