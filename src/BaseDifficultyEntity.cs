/*
 * Contract for objects a difficulty group hands budgets to, asks for their difficulty range and
 * checks for defeat.
 */
using UnityEngine;

public abstract class BaseDifficultyEntity: MonoBehaviour
{
    public abstract bool IsDefeated();
    public abstract float GetMaxDifficulty();
    public abstract float GetMinDifficulty();
    public abstract float ApplyDifficulty(float entityDifficultyBudget, float groupDifficulty);
}
