/*
 * Awards the achievement when a NewTierReached message reports tier number 7.
 */
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using UnityEngine;

public class AchievementCheckerFreudian : AchievementChecker
{
    private void Start()
    {
        MessageSystem.Register<NewTierReached>(OnNewTierReached);
    }

    private void OnNewTierReached(NewTierReached message)
    {
        if (message.Tier.TierNumber == 7)
        {
            AchievementReference.AwardAchievement();
        }
    }
}
