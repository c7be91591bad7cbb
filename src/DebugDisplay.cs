/*
 * Keeps on-screen debug state in static collections: named text lines, running numeric totals that
 * are mirrored into those text lines, parallel lists of timed messages and their durations, and
 * graphs grouped by name and color. Every public method that changes text or totals calls Create
 * first, so one persistent "_DebugDisplay" object exists before any state is touched. The arrow,
 * cross and screen/viewport helpers use only Unity's Debug drawing and Screen size, and need no
 * instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DebugDisplay : MonoBehaviour
{
	/// <summary>
	/// Running total per key; each change also rewrites the text entry with the same key, so the
	/// total shows as text.
	/// </summary>
	private static Dictionary<string, float> _debugDisplayIncrementalValue = new Dictionary<string, float>();

	/// <summary>
	/// Parallel to messageTimes: the entry at index i in each list belongs to the same message.
	/// </summary>
	private static List<string> messages = new List<string>();

	private static List<float> messageTimes = new List<float>();

	/// <summary>
	/// Latest text per key; setting a key again replaces its text rather than adding a second line.
	/// </summary>
	private static Dictionary<string, string> _debugDisplayText = new Dictionary<string, string>();

	/// <summary>
	/// Graphs looked up first by name, then by color, so one name can hold several colored graphs.
	/// </summary>
	private static Dictionary<string, Dictionary<Color, DebugGraph>> _debugDisplayGraph = new Dictionary<string, Dictionary<Color, DebugGraph>>();

	private static DebugDisplay _instance;

	private Texture2D whiteTexture;

	/// <summary>
	/// Lazily creates the display object on first access, so callers never see null.
	/// </summary>
	public static DebugDisplay Instance
	{
		get
		{
			if (DebugDisplay._instance == null)
			{
				DebugDisplay.Create();
			}
			return DebugDisplay._instance;
		}
	}

	public DebugDisplay()
	{
	}

	public static void AddGraphTick(string key, Color color)
	{
	}

	public static void AddGraphValue(string key, Color color, float val)
	{
	}

	public static void AddGraphValue(string key, Color color, float val, float minValue, float maxValue)
	{
	}

	/// <summary>
	/// Missing keys start at 0, so two calls ("hits", 2) give 2 and then 4, and the text for "hits"
	/// becomes "4".
	/// </summary>
	public static void AddToIncrementalValue(string key, float addedValue)
	{
		DebugDisplay.Create();
		if (!DebugDisplay._debugDisplayIncrementalValue.ContainsKey(key))
		{
			DebugDisplay._debugDisplayIncrementalValue[key] = 0f;
		}
		DebugDisplay._debugDisplayIncrementalValue[key] += addedValue;
		DebugDisplay.DisplayText(key, DebugDisplay._debugDisplayIncrementalValue[key]);
	}

	/// <summary>
	/// Unity calls Awake during AddComponent in Create, so _instance is already set when Create
	/// returns. Later Create calls therefore return early. A second DebugDisplay placed in a scene
	/// would overwrite _instance when it wakes.
	/// </summary>
	private void Awake()
	{
		DebugDisplay._instance = this;
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}

	/// <summary>
	/// Returns early once an instance exists, so callers can call it on every use at no extra cost.
	/// </summary>
	public static void Create()
	{
		if (DebugDisplay._instance != null)
		{
			return;
		}
		GameObject gameObject = new GameObject();
		gameObject.AddComponent<DebugDisplay>();
		gameObject.name = "_DebugDisplay";
		OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(gameObject);
	}

	/// <summary>
	/// Floats from the incremental-value methods arrive here boxed and are stored through ToString;
	/// a null val throws.
	/// </summary>
	public static void DisplayText(string key, object val)
	{
		DebugDisplay.Create();
		DebugDisplay._debugDisplayText[key] = val.ToString();
	}

	public static void DisplayText(string key, string val)
	{
		DebugDisplay.Create();
		DebugDisplay._debugDisplayText[key] = val;
	}

	/// <summary>
	/// The message text itself becomes a text key with an empty value. Its duration is stored at
	/// the same index in messageTimes.
	/// </summary>
	public static void DisplayTimedMessage(string message, float duration)
	{
		DebugDisplay.Create();
		DebugDisplay.messageTimes.Add(duration);
		DebugDisplay.messages.Add(message);
		DebugDisplay.DisplayText(message, string.Empty);
	}

	/// <summary>
	/// Draws the shaft plus two unit-length head rays from the tip. Each ray points 45 degrees
	/// between straight back and the side axis, because the side axis is perpendicular to the
	/// direction. If the direction is vertical, the side axis is zero and both rays point straight
	/// back. If fromPos equals toPos, both rays have zero length.
	/// </summary>
	public static void DrawArrowFromTo(Vector3 fromPos, Vector3 toPos, Color color, float duration)
	{
		Vector3 direction = toPos - fromPos;
		Debug.DrawLine(fromPos, toPos, color, duration);
		Vector3 side = Vector3.Cross(direction, Vector3.up);
		Vector3 headLeft = (-direction.normalized + side.normalized).normalized;
		Vector3 headRight = (-direction.normalized - side.normalized).normalized;
		Debug.DrawRay(toPos, headLeft, color, duration);
		Debug.DrawRay(toPos, headRight, color, duration);
	}

	public static void DrawCross(Vector3 position, Color color)
	{
		// Default cross: arms of length 1 along up, right (the cross of up and forward) and
		// forward, shown for a single frame.
		DebugDisplay.DrawCross(position, Vector3.up, Vector3.forward, 1f, color, 0f);
	}

	/// <summary>
	/// Each arm is centered on position and spans size times its axis length. up and forward are
	/// not normalized, so longer axes give longer arms; only the side axis is normalized.
	/// </summary>
	public static void DrawCross(Vector3 position, Vector3 up, Vector3 forward, float size, Color color, float duration)
	{
		Vector3 side = Vector3.Cross(up, forward).normalized;
		Debug.DrawLine(position - up * size * 0.5f, position + up * size * 0.5f, color, duration);
		Debug.DrawLine(position - side * size * 0.5f, position + side * size * 0.5f, color, duration);
		Debug.DrawLine(position - forward * size * 0.5f, position + forward * size * 0.5f, color, duration);
	}

	public static void RemoveText(string key)
	{
		DebugDisplay.Create();
		if (DebugDisplay._debugDisplayText.ContainsKey(key))
		{
			DebugDisplay._debugDisplayText.Remove(key);
		}
	}

	/// <summary>
	/// Divides by the current screen size, e.g. (960, 540) on a 1920x1080 screen gives (0.5, 0.5).
	/// </summary>
	public static Vector2 ScreenToViewportPosition(Vector2 screenPosition)
	{
		return new Vector2(screenPosition.x / (float)Screen.width, screenPosition.y / (float)Screen.height);
	}

	/// <summary>
	/// Unlike AddToIncrementalValue, this overwrites any existing total and then refreshes its
	/// text.
	/// </summary>
	public static void SetIncrementalValue(string key, float setValue)
	{
		DebugDisplay.Create();
		DebugDisplay._debugDisplayIncrementalValue[key] = setValue;
		DebugDisplay.DisplayText(key, DebugDisplay._debugDisplayIncrementalValue[key]);
	}

	private void Start()
	{
		this.whiteTexture = new Texture2D(1, 1);
		this.whiteTexture.SetPixel(0, 0, Color.white);
	}

	/// <summary>
	/// Inverse of ScreenToViewportPosition: (0.5, 0.5) on a 1920x1080 screen gives (960, 540).
	/// </summary>
	public static Vector2 ViewportToScreenPosition(Vector2 viewportPosition)
	{
		return new Vector2(viewportPosition.x * (float) Screen.width, viewportPosition.y * (float) Screen.height);
	}
}
