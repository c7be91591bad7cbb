// Stand-in for the engine's display and device classes: a fixed-size screen (changed by SetResolution), this
// machine's names, and drawing calls that draw nothing. RenderSettings and the gizmo state keep their values.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		/// <summary>
		/// Fixed at 96; Unity reports the display's DPI.
		/// </summary>
		public static float dpi { get { return 96f; } }

		/// <summary>
		/// Applies at once and ignores fullscreen; Unity switches when the frame ends.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return RuntimeInformation.OSDescription; } }
		public static string deviceName { get { return Environment.MachineName; } }
		/// <summary>
		/// Hashes machine and user name, unlike Unity's per-device identifier.
		/// </summary>
		public static string deviceUniqueIdentifier { get { return Animator.StringToHash(Environment.MachineName + "/" + Environment.UserName).ToString("x8"); } }
	}

	public static class RenderSettings
	{
		public static Color fogColor { get; set; }
		public static float fogDensity { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
		public static Color ambientLight { get; set; }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawIcon(Vector3 center, string name) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawWireMesh(Mesh mesh, Vector3 position, Quaternion rotation, Vector3 scale) { }
	}

	public static class GUI
	{
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public static class GUILayout
	{
		/// <summary>
		/// Never true, where Unity returns true when clicked.
		/// </summary>
		public static bool Button(string text) { return false; }
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, Material mat) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
	}

	public static class Cursor
	{
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
	}

	public static class StaticBatchingUtility
	{
		public static void Combine(GameObject staticBatchRoot) { }
	}

	public static class Profiler
	{
		public static void BeginSample(string name) { }
		public static void EndSample() { }
	}

	public class Font : Object { }
}

// The game imports these two namespaces without using anything from them; a namespace only exists in a
// referenced assembly while it holds a type.
namespace UnityEngine.UI
{
	internal class NamespacePlaceholder { }
}

namespace UnityEngine.Rendering
{
	internal class NamespacePlaceholder { }
}
