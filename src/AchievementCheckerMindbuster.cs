/*
 * Awards the achievement when a BombRoundoff message reports five or more deaths.
 */
using UnityEngine;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.PowerMessages;

public class AchievementCheckerMindbuster : AchievementChecker {
    private void Start()
    {
        MessageSystem.Register<BombRoundoff>(OnBombRoundoff, this);
    }

    private void OnBombRoundoff(BombRoundoff message)
    {
        if (message.DeathCount >= 5)
        {
            AchievementReference.AwardAchievement();
        }
    }
}
