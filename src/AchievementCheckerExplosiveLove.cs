/*
 * Awards once the save game shows bombs, shield and bezerk all unlocked. The check runs at Start,
 * on each power unlock and on leaving a pit stop.
 */
using UnityEngine;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using static ElvaRen.Messages.Tentacles2Touch.PowerMessages;
using ElvaRen.Framework;

public class AchievementCheckerExplosiveLove : AchievementChecker {

    private void Start()
    {
        MessageSystem.Register<PowerUnlocked>(PowerUnlocked, this);
        MessageSystem.Register<ElvaRen.Messages.Tentacles2Touch.LevelMessages.ExitPitStop>(OnExitPistop, this);
        // Checking at Start covers a save that already has all three unlocked, without waiting for
        // a message.
        CheckforAchievement();
    }

    private void OnExitPistop(ElvaRen.Messages.Tentacles2Touch.LevelMessages.ExitPitStop obj)
    {
        CheckforAchievement();
    }

    void PowerUnlocked(PowerUnlocked obj)
    {
        CheckforAchievement();
    }

    void CheckforAchievement()
    {
        var save = MonoSingleton<SessionHandler>.Instance.SaveGame;

        if (save.BombsUnlocked && save.ShieldUnlocked && save.BezerkUnlocked)
        {
            AchievementReference.AwardAchievement();
        }
    }
}
