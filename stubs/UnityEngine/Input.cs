// Stand-in for UnityEngine.Input and the touch types: a device with nothing pressed and no touches.
namespace UnityEngine
{
	public struct Touch
	{
		public int fingerId { get; set; }
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
	}

	/// <summary>
	/// Every query here returns no input regardless of its argument, unlike Unity, which reports
	/// the device's current keys, axes, mouse and touches.
	/// </summary>
	public static class Input
	{
		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKey(string name) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKeyDown(string name) { return false; }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetKeyUp(string name) { return false; }
		public static float GetAxis(string axisName) { return 0f; }
		public static float GetAxisRaw(string axisName) { return 0f; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }
		public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.Unknown; } }
		public static bool simulateMouseWithTouches { get; set; } = true;
	}

	public class TouchScreenKeyboard
	{
		public bool done { get; private set; }
		public static TouchScreenKeyboard Open(string text) { return new TouchScreenKeyboard(); }
	}
}
