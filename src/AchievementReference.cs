/*
 * A ScriptableObject asset that pairs an AchievementId with its Google ID, gamerscore and
 * localized texts. AwardAchievement forwards the id to the AchievementsHandler singleton, and
 * every checker in this document awards through it.
 */
using UnityEngine;

using ElvaRen.Framework;
using ElvaRen.Framework.Localization;

public class AchievementReference : ScriptableObject {
    public AchievementId Achievement;
    /// <summary>
    /// Compared with the platform achievement id when AchievementData is built from platform data.
    /// </summary>
    public string GoogleID;
    public int Gamerscore;

    public LocalizedString Title;
    public LocalizedString HowToDescription;
    public LocalizedString UnlockedDescription;
    
    public void AwardAchievement()
    {
        MonoRSCSingleton<AchievementsHandler, AchievementsHandler.Creator>.Instance.AwardAchievement(Achievement);
    }
}
