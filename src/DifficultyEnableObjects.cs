/*
 * Turns groups of objects on or off when a difficulty value arrives. Each entry whose inclusive
 * min to max range contains the value has all its objects activated, and every other entry's
 * objects are deactivated.
 */
using System;
using UnityEngine;


[Serializable]
public class DifficultyEnableObjectsEntry
{
    public float minDifficulty;
    public float maxDifficulty;
    public GameObject[] gameObjects;
}

public class DifficultyEnableObjects : MonoBehaviour
{
    public DifficultyEnableObjectsEntry[] entries;

    private void OnSetDifficulty(float difficulty)
    {
        for (int i = 0; i < entries.Length; i++)
        {
            // Example: a range of 2 to 5 enables at 5 and disables at 5.1. An object listed in two
            // entries ends in the state set by the later entry.
            if (entries[i].minDifficulty <= difficulty && entries[i].maxDifficulty >= difficulty)
            {
                for (int j = 0; j < entries[i].gameObjects.Length; j++)
                {
                    entries[i].gameObjects[j].SetActive(true);
                }
            }
            else
            {
                for (int j = 0; j < entries[i].gameObjects.Length; j++)
                {
                    entries[i].gameObjects[j].SetActive(false);
                }
            }
        }
    }
}
