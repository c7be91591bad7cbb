/*
 * Awards the achievement on any CrackEgg message, whatever the egg.
 */
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using UnityEngine;

public class AchievementCheckerHumptyDumpty : AchievementChecker {
	private void Start()
	{
	    MessageSystem.Register<CrackEgg>(OnCrackEgg);
	}

    private void OnCrackEgg(CrackEgg message)
    {
        AchievementReference.AwardAchievement();
    }
}
