using System;
using UnityEngine;

using ElvaRen.Tentacles2Touch;

[Serializable]
public class PrefabSpawnerEntry
{
    public GameObject prefab;
    public float difficulty;
}

/// <summary>
/// Spawns one enemy or prefab at this spot, choosing the hardest entry that fits the budget.
/// </summary>
public class DifficultyPrefabSpawner : BaseDifficultyEntity
{

    public PrefabSpawnerEntry[] spawnLibrary;

    public EnemySpawnLibrary enemySpawnLibrary;

    private GameObject currentInstance = null;

    /// <summary>
    /// Place red dot where spawner will be
    /// </summary>
    protected void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(transform.position, 2.0f);
    }

    /// <summary>
    /// Returns the maximum obtainable difficulty regardless of if it has been chosen or not
    /// </summary>
    /// <returns></returns>
    public override float GetMaxDifficulty()
    {
        // -1 marks "none yet", so an empty library returns -1.
        float currentDifficulty = -1.0f;
        if (enemySpawnLibrary != null)
        {
            for (int i = 0; i < enemySpawnLibrary.enemies.Length; i++)
            {
                if (currentDifficulty == -1 || enemySpawnLibrary.enemies[i].difficulty > currentDifficulty)
                {
                    currentDifficulty = enemySpawnLibrary.enemies[i].difficulty;
                }
            }

            // When enemySpawnLibrary is set, spawnLibrary is ignored entirely.
            return currentDifficulty;
        }

        currentDifficulty = -1.0f;

        //Find the highest difficulty in our spawnLibrary
        for (int i = 0; i < spawnLibrary.Length; i++)
        {
            if (currentDifficulty == -1 || spawnLibrary[i].difficulty > currentDifficulty)
            {
                currentDifficulty = spawnLibrary[i].difficulty;
            }
        }

        return currentDifficulty;
    }

    /// <summary>
    /// Returns whether or not this entity has been defeated
    /// </summary>
    /// <returns></returns>
    public override bool IsDefeated()
    {
        return (currentInstance == null);
    }

    /// <summary>
    /// Returns the lowest allowed difficulty for this entity
    /// </summary>
    /// <returns></returns>
    public override float GetMinDifficulty()
    {
        float currentDifficulty = -1.0f;

        if (enemySpawnLibrary != null)
        {
            for (int i = 0; i < enemySpawnLibrary.enemies.Length; i++)
            {
                if (currentDifficulty == -1 || enemySpawnLibrary.enemies[i].difficulty < currentDifficulty)
                {
                    currentDifficulty = enemySpawnLibrary.enemies[i].difficulty;
                }
            }

            return currentDifficulty;
        }

        currentDifficulty = -1.0f;

        //Find the lowest difficulty in our spawnLibrary
        for (int i = 0; i < spawnLibrary.Length; i++)
        {
            if (currentDifficulty == -1 || spawnLibrary[i].difficulty < currentDifficulty)
            {
                currentDifficulty = spawnLibrary[i].difficulty;
            }
        }

        return currentDifficulty;
    }

    /// <summary>
    /// updates the difficulty of this object based on the difficultyBudget and the groupDifficulty
    /// Returns the difficulty that has been chosen or -1 if no difficulty was chosen
    /// </summary>
    public override float ApplyDifficulty(float difficultyBudget, float groupDifficulty)
    {
        if (currentInstance)
        {
            // Any previous spawn is removed first, so repeated calls keep at most one instance.
            Destroy(currentInstance);
        }

        if (enemySpawnLibrary != null)
        {
            EnemySpawnEntry currentEntry = null;
            for (int i = 0; i < enemySpawnLibrary.enemies.Length; i++)
            {
                if (enemySpawnLibrary.enemies[i].difficulty <= difficultyBudget &&
                        enemySpawnLibrary.enemies[i].IsAllowedInTier(SprintTier.CurrentTier))
                {
                    if (currentEntry == null || enemySpawnLibrary.enemies[i].difficulty > currentEntry.difficulty)
                    {
                        currentEntry = enemySpawnLibrary.enemies[i];
                    }
                }
            }

            float returnDifficulty = -1;
            if (currentEntry != null)
            {
                returnDifficulty = currentEntry.difficulty;
                BaseEnemy enemy = (BaseEnemy) Instantiate(currentEntry.enemy.enemyPrefab, transform.position, transform.rotation);

                currentInstance = enemy.gameObject;
                currentInstance.transform.parent = transform;
                // The full offered budget is sent, not the chosen entry's difficulty.
                // DontRequireReceiver lets prefabs without these handlers spawn silently.
                currentInstance.SendMessage("SetEntityDifficulty", difficultyBudget, SendMessageOptions.DontRequireReceiver);
                currentInstance.SendMessage("SetGroupDifficulty", groupDifficulty, SendMessageOptions.DontRequireReceiver);
            }

            return returnDifficulty;
        }
        
        PrefabSpawnerEntry entryCand = null;
        //Search through our spawnLibrary for a difficulty less than or equal to the difficultyBudget
        for (int i = 0; i < spawnLibrary.Length; i++)
        {
            if (spawnLibrary[i].difficulty <= difficultyBudget)
            {
                if (entryCand == null || spawnLibrary[i].difficulty > entryCand.difficulty)
                {
                    entryCand = spawnLibrary[i];
                }
            }
        }

        float budgetLeftOver = -1;
        //If we have an entryCand, instantiate its prefab and then send the proper difficulty
        if (entryCand != null)
        {
            budgetLeftOver = entryCand.difficulty;
            currentInstance = (GameObject)Instantiate(entryCand.prefab, transform.position, transform.rotation);
            currentInstance.transform.parent = transform;
            currentInstance.SendMessage("SetEntityDifficulty", difficultyBudget, SendMessageOptions.DontRequireReceiver);
            currentInstance.SendMessage("SetGroupDifficulty", groupDifficulty, SendMessageOptions.DontRequireReceiver);
        }
        return budgetLeftOver;
    }
}
