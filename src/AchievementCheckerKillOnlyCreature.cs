/*
 * Counts consecutive kills of enemies whose connectedType appears in KillTypes. Any other kill
 * resets the count to zero.
 */
using UnityEngine;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.EnemyMessages;

public class AchievementCheckerKillOnlyCreature : AchievementChecker {

    public int KillCount = 10;

    public EnemyType[] KillTypes;

    private int counter = 0;

    private void Start()
    {
        MessageSystem.Register<EnemyDeath>(OnEnemyDeath, this);
    }

    private void OnEnemyDeath(EnemyDeath message)
    {
        bool killTypeMatch = false;

        // With an empty KillTypes nothing matches, so every kill resets the counter.
        for (int i = 0; i < KillTypes.Length; i++)
        {
            if (message.Enemy.connectedType == KillTypes[i])
            {
                killTypeMatch = true;
                break;
            }
        }

        if (killTypeMatch) {
            counter++;
            // Once counter reaches KillCount (default 10), every further matching kill awards
            // again.
            if (counter >= KillCount) {
                AchievementReference.AwardAchievement();
            }
        } else {
            counter = 0;
        }
    }
}
