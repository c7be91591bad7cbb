/*
 * Counts enemy kills and completes at maxProgress. A LemmySpawned message restarts the count, so
 * every kill must come after the latest spawn. With noDamageAllowed, any LemmyDamage message also
 * resets the count.
 */
using UnityEngine;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.EnemyMessages;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;

public class ChallengeSingleRunKillEnemy : BaseChallenge
{
    public EnemyType enemyType = null;
    public bool noDamageAllowed;

    private void Start()
    {
        MessageSystem.Register<EnemyDeath>(OnEnemyDeath, gameObject);
        MessageSystem.Register<LemmyDamage>(LemmyDamaged, gameObject);
        MessageSystem.Register<LemmySpawned>(LemmySpawned, gameObject);
    }

    void OnDestroy()
    {
        MessageSystem.UnRegister<EnemyDeath>(OnEnemyDeath);
        MessageSystem.UnRegister<LemmyDamage>(LemmyDamaged);
        MessageSystem.UnRegister<LemmySpawned>(LemmySpawned);
    }

    void LemmySpawned(LemmySpawned message)
    {
        currentProgress = 0;
    }
    void LemmyDamaged(LemmyDamage message)
    {
        // Without noDamageAllowed, damage is ignored. With it, a hit sends the count back to zero:
        // 14 of 15 kills followed by a hit means 15 more kills are needed.
        if (noDamageAllowed)
        {
            currentProgress = 0;
        }
    }

    void OnEnemyDeath(EnemyDeath message)
    {
        // A null enemyType counts kills of every enemy type.
        if (enemyType == null || message.Enemy.connectedType == enemyType)
        {
            currentProgress++;
            if (currentProgress >= maxProgress)
            {
                ChallengeCompleted();
            }
        }
    }
}
