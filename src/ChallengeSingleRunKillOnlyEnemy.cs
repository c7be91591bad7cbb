/*
 * Counts an unbroken streak of kills of enemyType and completes at maxProgress. A kill of any
 * other type, or a LemmyDeath message, resets the streak to zero.
 */
using UnityEngine;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.EnemyMessages;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;

public class ChallengeSingleRunKillOnlyEnemy : BaseChallenge
{
    public EnemyType enemyType = null;

    private void Start()
    {
        MessageSystem.Register<EnemyDeath>(OnEnemyDeath, gameObject);
        MessageSystem.Register<LemmyDeath>(LemmyDeath, gameObject);
    }

    void OnDestroy()
    {
        MessageSystem.UnRegister<EnemyDeath>(OnEnemyDeath);
        MessageSystem.UnRegister<LemmyDeath>(LemmyDeath);
    }

    void LemmyDeath(LemmyDeath message)
    {
        currentProgress = 0;
    }

    void OnEnemyDeath(EnemyDeath message)
    {
        // With enemyType null, only enemies whose connectedType is also null extend the streak.
        if (message.Enemy.connectedType == enemyType)
        {
            currentProgress++;
            if (currentProgress >= maxProgress)
            {
                ChallengeCompleted();
            }
        }
        else
        {
            currentProgress = 0;
        }
    }


}
