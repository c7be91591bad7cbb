using UnityEngine;

/// <summary>
/// Base of the components that watch the game for one achievement's condition and award it
/// through its reference.
/// </summary>
public class AchievementChecker : MonoBehaviour
{
	public AchievementReference AchievementReference;
}
