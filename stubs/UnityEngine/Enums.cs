// Stand-in for the engine's enums: the members the game names (plus the values the stand-in reports as defaults).
using System;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum PrimitiveType { Sphere, Cube }
	public enum Space { Self }
	[Flags] public enum HideFlags { HideAndDontSave = 61 }
	public enum RuntimePlatform { WindowsPlayer, LinuxPlayer, WP8Player }
	public enum SystemLanguage { Chinese, English, French, German, Italian, Japanese, Korean, Portuguese, Russian, Spanish, ChineseSimplified, ChineseTraditional, Unknown }
	public enum ThreadPriority { BelowNormal, High }
	/// <summary>
	/// Members take their declaration order as values here, so Space is 0, unlike Unity, where
	/// KeyCode.Space is 32.
	/// </summary>
	public enum KeyCode
	{
		Space, C, T, DownArrow, RightArrow, LeftArrow, JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton3,
		JoystickButton4, JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10,
		JoystickButton11, JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15, JoystickButton16,
		JoystickButton17, JoystickButton18, JoystickButton19
	}
	public enum TouchPhase { Began, Moved, Ended, Canceled }
	public enum DeviceOrientation { Unknown }
	public enum FilterMode { Point, Bilinear }
	public enum ForceMode { Force, VelocityChange }
	public enum CursorMode { Auto }
	public enum CameraClearFlags { Skybox = 1, Nothing = 4 }
	public enum WrapMode { Default = 0, Once = 1, Loop = 2 }
	public enum TextureFormat { RGBA32 = 4, RGB565 = 7 }
}
