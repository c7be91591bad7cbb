using UnityEngine;

/// <summary>
/// Entries that are null in the array count as already destroyed. The status is only ever set to
/// true here.
/// </summary>
public class GameObjectsDestroyedCondition : BaseCondition
{
    public GameObject[] gameObjects;

    /// <summary>
    /// Indicates the amount of game objects to be destroyed before this condition is true
    /// </summary>
    public int howMany = -1;

    protected override void UpdateCondition(float deltaTime)
    {
        int count = 0;
        for (int i = 0; i < gameObjects.Length; i++)
        {
            if (!gameObjects[i])
            {
                count++;
            }
        }
        // -1 requires every listed object to be gone. An empty array is true on the first update.
        if (howMany == -1)
        {
            if (count == gameObjects.Length)
            {
                SetConditionStatus(true);
            }
        }
        else
        {
            if (count >= howMany)
            {
                SetConditionStatus(true);
            }
        }
    }
}
