/*
 * Shows one achievement's name, score, description, icon and locked or unlocked background.
 * OnEnable fills it from the handler once achievements are loaded, and AchievementsGrid also calls
 * UpdateWidget directly.
 */
using System.Globalization;
using ElvaRen.Framework;
using UnityEngine;

public class AchievementWidget : MonoBehaviour {
    public UILabel NameLabel;

    public UILabel DescriptionLabel;
    public UILabel GamerScoreLabel;
    public UITexture Icon;

    public GameObject LockedBG;
    public GameObject UnlockedBG;

    public AchievementReference AchievementReference;

    public void OnEnable()
    {
        // Before loading finishes, or without a reference, the widget keeps its current contents.
        if (AchievementsHandler.IsAchievementsLoaded && AchievementReference != null)
        {
            UpdateWidget(MonoRSCSingleton<AchievementsHandler, AchievementsHandler.Creator>.Instance.GetAchievementData(AchievementReference.Achievement));
        }
    }

    public void UpdateWidget(AchievementData achievement)
    {
        // Null data leaves the widget unchanged. The object name is then built as the lock flag (0
        // unlocked, 1 locked), a two-digit id and the name; an unlocked id 7 named Foo gives
        // 0_07_Foo, so unlocked entries sort first.
        if (achievement == null) return;
        // The icon arrives through the callback, possibly after the rest of the widget is filled.
        achievement.GetPicture(GetPictureCallback);

        //Set name gets sorted alphabetically in uigrid
        gameObject.name = string.Format("{0}_{1}_{2}", achievement.Unlocked ? 0 : 1, ((int)achievement.Achievement).ToString("00"), achievement.Name);
        if (NameLabel != null)
        {
            NameLabel.text = achievement.Name;
        }

        if (GamerScoreLabel != null)
        {

            // Integer division: a Gamerscore of 250 shows as 2.
            GamerScoreLabel.text = (achievement.Gamerscore / 100).ToString(CultureInfo.CurrentCulture);
        }

        if (DescriptionLabel != null)
        {
            // The backgrounds are switched only when a DescriptionLabel is assigned.
            if (achievement.Unlocked) {
                LockedBG.SetActive(false);

                UnlockedBG.SetActive(true);
                DescriptionLabel.text = achievement.UnlockedDescription;
            } else {
                LockedBG.SetActive(true);

                UnlockedBG.SetActive(false);
                DescriptionLabel.text = achievement.LockedDescription;
            }

        }
    }

    private void GetPictureCallback(Texture picture)
    {
        Icon.mainTexture = picture;
    }
}
