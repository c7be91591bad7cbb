/*
 * Awards the achievement when a NewTierReached message reports tier number 12.
 */
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using UnityEngine;

public class AchievementCheckerNoRegrets : AchievementChecker
{
    private void Start()
    {
        MessageSystem.Register<NewTierReached>(OnNewTierReached);
    }

    private void OnNewTierReached(NewTierReached message)
    {
        if (message.Tier.TierNumber == 12)
        {
            AchievementReference.AwardAchievement();
        }
    }
}
