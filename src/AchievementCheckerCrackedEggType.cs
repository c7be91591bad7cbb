/*
 * Awards the achievement when a CrackEgg message carries the same item key as the configured Egg's
 * BrainCloudKey.
 */
using UnityEngine;

using ElvaRen.Framework;

using static ElvaRen.Messages.Tentacles2Touch.SessionMessages;

public class AchievementCheckerCrackedEggType : AchievementChecker {

    public ItemTypeEgg Egg;

    private void Start() {
        MessageSystem.Register<CrackEgg>(OnCrackEgg);
    }

    void OnCrackEgg(CrackEgg message)
    {
        if (message.EggItemKey == Egg.BrainCloudKey) {
            AchievementReference.AwardAchievement();
        }
    }
}
