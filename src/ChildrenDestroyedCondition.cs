using UnityEngine;

/// <summary>
/// The children are captured once in Start. Children added later are never counted, and the
/// condition never turns false again once it is set.
/// </summary>
public class ChildrenDestroyedCondition : BaseCondition
{
    /// <summary>
    /// Indicates the amount of children to be destroyed before this condition is true
    /// </summary>
    public int howMany = -1;

    /// <summary>
    /// Caching the children.
    /// </summary>
    GameObject[] gameObjects;

    /// <summary>
    /// Cache some children
    /// </summary>
    protected override void Start()
    {
        base.Start();
        gameObjects = new GameObject[transform.childCount];
        for (int i = 0; i < gameObjects.Length; i++)
        {
            gameObjects[i] = transform.GetChild(i).gameObject;
        }
    }

    /// <summary>
    /// Check if the children have been destroyed.
    /// </summary>
    protected override void UpdateCondition(float deltaTime)
    {
        int count = 0;
        for (int i = 0; i < gameObjects.Length; i++)
        {
            // Unity's bool conversion is false for destroyed objects, so this counts destroyed
            // children.
            if (!gameObjects[i])
            {
                count++;
            }
        }
        // -1 means all cached children must be gone. With no children at Start, 0 == 0 makes the
        // condition true on the first update.
        if (howMany == -1)
        {
            if (count == gameObjects.Length)
            {
                SetConditionStatus(true);
            }
        }
        else
        {
            // For example, with howMany = 2 and 3 children destroyed, 3 >= 2 so the condition
            // holds. howMany = 0 is true at once.
            if (count >= howMany)
            {
                SetConditionStatus(true);
            }
        }
    }
}
