/*
 * Spreads a difficulty value across the difficulty entities beneath this object. ApplyDifficulty
 * treats the value as a budget: while the remaining entities can absorb it, it shuffles them and
 * offers each a random share. Entities that accept are removed, and the amount they report is
 * subtracted from the budget. Entities left over are then each offered whatever budget remains.
 * IsDefeated returns true only when every connected entity is defeated.
 */
using System;
using System.Collections.Generic;
using ElvaRen.Tentacles2Touch;
using UnityEngine;


public class DifficultyGroup : MonoBehaviour
{
    private BaseDifficultyEntity[] connectedEntities;
    public float difficultyWindowMin = 0.0f;

    public float difficultyWindowMax = Mathf.Infinity;

    private readonly List<BaseDifficultyEntity> entities = new List<BaseDifficultyEntity>();

    void Start()
    {
        connectedEntities = GetComponentsInChildren<BaseDifficultyEntity>();
    }

    public bool IsDefeated()
    {
        for (int i = 0; i < connectedEntities.Length; i++)
        {
            if (!connectedEntities[i].IsDefeated())
            {
                return false;
            }
        }
        
        return true;
    }

    public void ApplyDifficulty(float groupDifficulty)
    {
        // Values outside the window are ignored, leaving the current spawns as they are.
        if (groupDifficulty < difficultyWindowMin || groupDifficulty > difficultyWindowMax)
        {
            return;
        }

        float difficultyBudget = groupDifficulty;

        // The list is filled lazily in case ApplyDifficulty runs before Start.
        if (connectedEntities == null)
        {
            connectedEntities = GetComponentsInChildren<BaseDifficultyEntity>();
        }

        entities.Clear();
        entities.AddRange(connectedEntities);

        while (difficultyBudget > 0 && CanEntitiesHandleDifficultyBudget(entities, difficultyBudget))
        {
            MathUtils.FisherYatesShuffle(entities);
            bool foundValidEntity = false;
            for (int i = 0; i < entities.Count; i++)
            {
                BaseDifficultyEntity entity = entities[i];
                // The share is drawn between the entity's min and twice its max, then capped by
                // the remaining budget; for example, min 1, max 3 and budget 4 draws from 1 to 6
                // and caps at 4.
                float entityDifficultyBudget = Mathf.Min(UnityEngine.Random.Range(entity.GetMinDifficulty(), entity.GetMaxDifficulty() * 2.0f), difficultyBudget);
                float budgetLeftOver = entity.ApplyDifficulty(entityDifficultyBudget, groupDifficulty);
                // -1 marks an entity that took nothing; any other result is the difficulty
                // actually used, which is subtracted from the budget.
                if (budgetLeftOver != -1.0f)
                {
                    foundValidEntity = true;
                    difficultyBudget -= budgetLeftOver;
                    entities.Remove(entity);
                }
            }
            if (!foundValidEntity)
            {
                break;
            }
        }

        for (int i = 0; i < entities.Count; i++)
        {
            float budgetLeftOver = entities[i].ApplyDifficulty(difficultyBudget, groupDifficulty);
            // The clamp keeps the remaining budget between 0 and its current value, so a -1 result
            // cannot raise it.
            difficultyBudget = Mathf.Clamp(difficultyBudget - budgetLeftOver, 0, difficultyBudget);
        }

        entities.Clear();
    }

    /// <summary>
    /// Just ApplyDifficulty to this
    /// </summary>
    /// <param name="difficulty"></param>
    private void OnSetDifficulty(float difficulty)
    {
        ApplyDifficulty(difficulty);
    }

    /// <summary>
    /// This method checks if a group can handle the applied difficulty
    /// </summary>
    /// <param name="entities"></param>
    /// <param name="difficultyBudget"></param>
    /// <returns></returns>
    bool CanEntitiesHandleDifficultyBudget(List<BaseDifficultyEntity> entities, float difficultyBudget)
    {
        float maxDifficultyBudget = 0.0f;
        float minimumDifficulty = 0.0f;
        for (int i = 0; i < entities.Count; i++)
        {
            maxDifficultyBudget += entities[i].GetMaxDifficulty();
            // Starting at 0, this minimum stays 0 unless an entity reports a negative minimum.
            minimumDifficulty = Mathf.Min( entities[i].GetMinDifficulty(), minimumDifficulty);
        }

        // Example: maxima of 3 and 4 sum to 7, so a budget of 5 keeps the loop going, while a
        // budget of 7 or more stops it.
        return  difficultyBudget < maxDifficultyBudget && difficultyBudget > minimumDifficulty;
    }
}
