using UnityEngine;

public static class GameObjectExtensions
{
	/// <summary>
	/// Keeps the object following stickTo from where it is now; see StickToTransform.StickTo.
	/// </summary>
	public static StickToTransform StickTo(this GameObject target, Transform stickTo)
	{
		return StickToTransform.StickTo(target, stickTo);
	}
}
