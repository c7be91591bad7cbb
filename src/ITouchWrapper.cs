using UnityEngine;

/// <summary>
/// A finger or a mouse button, read the same way.
/// </summary>
public interface ITouchWrapper
{
	Vector2 ScreenPosition { get; }
	Vector2 deltaPosition { get; }
	TouchPhase phase { get; }
}
