/*
 * Awards on entering a pit stop if no enemy has died since the previous pit stop.
 */
using UnityEngine;
using static ElvaRen.Messages.Tentacles2Touch.EnemyMessages;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using ElvaRen.Framework;

public class AchievementCheckerPacifist : AchievementChecker {

    /// <summary>
    /// Starting true, and set true again on spawn, means the first pit stop after a spawn never
    /// awards; only a full stretch between two pit stops counts.
    /// </summary>
    private bool _enemyDiedSinceLastPitstop = true;

    private void Start() {
        MessageSystem.Register<EnemyDeath>(OnEnemyDeath, this);
        MessageSystem.Register<EnterPitStop>(OnEnterPitStop, this);
        MessageSystem.Register<LemmySpawned>(OnLemmySpawned, this);
    }

    private void OnLemmySpawned(LemmySpawned message)
    {
        _enemyDiedSinceLastPitstop = true;
    }

    private void OnEnemyDeath(EnemyDeath message)
    {
        _enemyDiedSinceLastPitstop = true;
    }

    private void OnEnterPitStop(EnterPitStop message)
    {
        if (!_enemyDiedSinceLastPitstop)
        {
            AchievementReference.AwardAchievement();
        }

        // Cleared after the check, so the next stretch is judged on its own.
        _enemyDiedSinceLastPitstop = false;
    }
}
