/*
 * Awards the achievement on every LemmyRevive message.
 */
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using UnityEngine;

public class AchievementCheckerNotToday : AchievementChecker {
	private void Start() {
	    MessageSystem.Register<LemmyRevive>(OnRevive);
	}

    private void OnRevive(LemmyRevive message)
    {
        AchievementReference.AwardAchievement();
    }
}
