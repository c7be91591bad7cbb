/*
 * Completes on the first EnemyDeath message of any enemy received after Start subscribes; progress
 * is raised to one just before completion.
 */
using UnityEngine;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.EnemyMessages;

public class ChallengeSingleRunKillFirstEnemy : BaseChallenge
{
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
        currentProgress++;
        ChallengeCompleted();
    }
}
