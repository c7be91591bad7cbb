/*
 * Counts enemies killed by the power bomb and completes the challenge once the count reaches
 * maxProgress. It listens for EnemyDeath from Start until the object is destroyed.
 */
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.EnemyMessages;
using UnityEngine;

public class ChallengeGlobalKillWithBomb : BaseChallenge
{
    public EnemyType enemyType = null;

    private void Start()
    {
        MessageSystem.Register<EnemyDeath>(OnEnemyDeath, gameObject);
    }

    void OnDestroy()
    {
        MessageSystem.UnRegister<EnemyDeath>(OnEnemyDeath);
    }

    void OnEnemyDeath(EnemyDeath message)
    {
        BaseEnemy enemy = message.Enemy;
        if (enemy.DeathReason == BaseEnemy.EnemyDeathReason.powerBomb)
        {
            // A null enemyType counts bomb kills of every enemy type.
            if (enemyType == null || enemy.connectedType == enemyType)
            {
                currentProgress++;
                if (currentProgress >= maxProgress)
                {
                    ChallengeCompleted();
                }
            }
        }
    }

}
