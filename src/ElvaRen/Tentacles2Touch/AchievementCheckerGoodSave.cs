/*
 * On each revive, awards if the session's ripped eyes are exactly one short of the current tier's
 * requirement; with 20 required, it awards at 19.
 */
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using UnityEngine;

namespace ElvaRen.Tentacles2Touch
{
    public class AchievementCheckerGoodSave : AchievementChecker
    {
        private void Start()
        {
            MessageSystem.Register<LemmyRevive>(OnRevive);
        }

        private void OnRevive(LemmyRevive message)
        {
            if (SessionHandler.GameSession.RippedEyes == SprintTier.CurrentTier.RequiredEyesToComplete - 1)
            {
                AchievementReference.AwardAchievement();
            }
        }
    }
}
