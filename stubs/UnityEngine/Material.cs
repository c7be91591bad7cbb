// Stand-in for UnityEngine.Material and Shader: nothing is rendered; a material keeps the property values set on
// it, and the global shader state keeps its values and keywords.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		Dictionary<string, object> values = new Dictionary<string, object>();

		public Material(Shader shader) { }

		public int renderQueue { get; set; } = 2000;

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

		T Get<T>(string name) { return values.TryGetValue(name, out object v) ? (T)v : default(T); }

		/// <summary>
		/// The shader passed to the constructor is ignored, so this is true only for names already
		/// set on this material, unlike Unity, where it reports the shader's properties whether set
		/// or not.
		/// </summary>
		public bool HasProperty(string name) { return values.ContainsKey(name) || values.ContainsKey(name + "_ST"); }
		public void SetColor(string name, Color value) { values[name] = value; }
		public Color GetColor(string name) { return values.ContainsKey(name) ? Get<Color>(name) : Color.white; }
		public void SetFloat(string name, float value) { values[name] = value; }
		public void SetVector(string name, Vector4 value) { values[name] = value; }
		public void SetTexture(string name, Texture value) { values[name] = value; }
		public void SetTexture(int nameID, Texture value) { values[Shader.names[nameID]] = value; }
		public void SetTextureOffset(string name, Vector2 value) { values[name + "_ST"] = value; }
		public Vector2 GetTextureOffset(string name) { return Get<Vector2>(name + "_ST"); }
	}

	public class Shader : Object
	{
		internal static readonly List<string> names = new List<string>();
		static readonly Dictionary<string, object> globals = new Dictionary<string, object>();
		static readonly HashSet<string> keywords = new HashSet<string>();

		public static Shader Find(string name) { return new Shader { name = name }; }

		public static int PropertyToID(string name)
		{
			if (!names.Contains(name))
				names.Add(name);
			return names.IndexOf(name);
		}

		public static void SetGlobalVector(string name, Vector4 value) { globals[name] = value; }
		public static void SetGlobalVector(int nameID, Vector4 value) { globals[names[nameID]] = value; }
		public static void SetGlobalColor(string name, Color value) { globals[name] = value; }
		public static void SetGlobalFloat(int nameID, float value) { globals[names[nameID]] = value; }
		public static void EnableKeyword(string keyword) { keywords.Add(keyword); }
		public static void DisableKeyword(string keyword) { keywords.Remove(keyword); }
	}
}
