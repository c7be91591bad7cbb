/*
 * Fills preplaced widgets, in order, from the handler's achievement list. The list is rebuilt when
 * loading finishes and on every unlock; leftover widgets are hidden, the grid is repositioned and
 * the scroll view reset.
 */
using UnityEngine;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.SocialMessages;

public class AchievementsGrid : MonoBehaviour {

    public AchievementWidget[] OriginalWidgets;
    public UIGrid Grid;
	
    public UIScrollView ScrollView;

    private void Awake()
    {
        MessageSystem.Register<AchievementWasUnlocked>(AchievementUnlocked, this);

        // If loading already finished, populate now, because the loaded message will not come
        // again.
        if (!AchievementsHandler.IsAchievementsLoaded)
        {
            MessageSystem.Register<AchievementsLoaded>(AchievementsLoaded, this);
        }
        else
        {
            AchievementsLoaded(new AchievementsLoaded());
        }
    }

    private void OnEnable() {
        // Reposition on enable so the grid layout is rebuilt when the panel is shown again.
        Grid.Reposition();
    }

    private void AchievementUnlocked(AchievementWasUnlocked message)
    {
        // An unlock changes the sort prefix and text, so all widgets are refilled.
        AchievementsLoaded(new AchievementsLoaded());
    }

    private void AchievementsLoaded(AchievementsLoaded message)
    {
        int i = 0;
        foreach (AchievementData achievement in MonoRSCSingleton<AchievementsHandler, AchievementsHandler.Creator>.Instance.Achievements)
        {
            // Widgets are assigned by position, so OriginalWidgets must hold at least as many
            // entries as there are achievements.
            AchievementWidget widget = OriginalWidgets[i];
            i++;

            widget.UpdateWidget(achievement);
        }

        // Widgets with no achievement are hidden; nothing here turns them back on.
        for (; i < OriginalWidgets.Length; i++) {
            OriginalWidgets[i].gameObject.SetActive(false);
        }

        Grid.Reposition();
        ScrollView.ResetPosition();
    }
}
