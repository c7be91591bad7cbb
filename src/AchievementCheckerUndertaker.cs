/*
 * On each TombstoneInfo message, reads the session's tombstone pickup total and awards when it
 * reaches Count (default 3).
 */
using UnityEngine;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.InGameInfo;

public class AchievementCheckerUndertaker : AchievementChecker {
    private bool awarded = false;


    public int Count = 3;

    private void Start() {
        MessageSystem.Register<TombstoneInfo>(TombstonePickedUp, this);

    }

    private void TombstonePickedUp(TombstoneInfo message)
    {
        // The awarded flag limits this instance to one award.
        if (awarded) {
            return;
        }

        if (SessionHandler.GameSession.TombstonesPickedUp >= Count) {
            AchievementReference.AwardAchievement();
            awarded = true;
        }
    }
}
