/*
 * Awards the referenced achievement on activation, after the base activation has run.
 */
using UnityEngine;
using ElvaRen.Framework;

public class ActionAwardAchievement : BaseAction
{
    public AchievementReference AchievementRef;

    protected override void DoOnActivate()
    {
        base.DoOnActivate();

        AchievementRef.AwardAchievement();
    }
}
