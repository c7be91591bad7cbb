// Stand-in for the engine's enums: the members the game names (plus the value each default reports).
using System;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
	public enum Space { World, Self }
	[Flags] public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
	public enum RuntimePlatform { WindowsPlayer, LinuxPlayer, IPhonePlayer, Android, WP8Player }
	public enum SystemLanguage { Chinese, English, French, German, Italian, Japanese, Korean, Portuguese, Russian, Spanish, ChineseSimplified, ChineseTraditional, Unknown }
	public enum ThreadPriority { Low, BelowNormal, Normal, High }
	public enum KeyCode
	{
		None, Space, C, T, DownArrow, RightArrow, LeftArrow, JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton3,
		JoystickButton4, JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10,
		JoystickButton11, JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15, JoystickButton16,
		JoystickButton17, JoystickButton18, JoystickButton19
	}
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	public enum CursorMode { Auto, ForceSoftware }
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4, RGB565 = 7 }
}
