/*
 * Keeps the three power buttons (bomb, shield, berserk) in step with game events, all registered
 * against this object. Vault changes and leaving the pitstop refresh their data. Swipe updates
 * scale only buttons that are ready. A sprint reset hides them, and a Lemmy spawn reinitializes
 * and then hides them.
 */
using UnityEngine;
using ElvaRen.Framework;
using static ElvaRen.Messages.CommerceMessages;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using static ElvaRen.Messages.Tentacles2Touch.InputMessages;
using static ElvaRen.Messages.Tentacles2Touch.SprintFlow;
using ElvaRen.Tentacles2Touch;

public class PowerHUD : MonoBehaviour 
{
    public PowerHUDButton bombButton;
    public PowerHUDButton shieldButton;
    public PowerHUDButton bezerkButton;
    public AnimationCurve swipeFractionButtonScale;

    void Start ()
	{
        MessageSystem.Register<VaultChanged>(OnVaultChanged, gameObject);
        MessageSystem.Register<LemmySpawned>(LemmySpawned, gameObject);
        MessageSystem.Register<ExitPitStop>(OnExitPitstop, gameObject);
        MessageSystem.Register<PowerSwipeUpdated>(OnSwipeUpdated, gameObject);
        MessageSystem.Register<ResetSprintFlow>(ResetSprint, gameObject);
    }

    void ResetSprint(ResetSprintFlow message)
    {
        bombButton.Hide();
        shieldButton.Hide();
        bezerkButton.Hide();
    }

    /// <summary>
    /// Each ready button's size comes from the shared curve evaluated at its own swipe fraction.
    /// Buttons that are not ready ignore the swipe.
    /// </summary>
    void OnSwipeUpdated(PowerSwipeUpdated message)
    {
        if (bombButton.IsReady)
            bombButton.SwipePosition(swipeFractionButtonScale.Evaluate(message.bombFraction));

        if (shieldButton.IsReady)
            shieldButton.SwipePosition(swipeFractionButtonScale.Evaluate(message.shieldFraction));
        
        if (bezerkButton.IsReady)
            bezerkButton.SwipePosition(swipeFractionButtonScale.Evaluate(message.bezerkFraction));
    }

    void OnVaultChanged(VaultChanged message)
    {
        bombButton.UpdateHUDData();
        shieldButton.UpdateHUDData();
        bezerkButton.UpdateHUDData();
    }

    void OnExitPitstop(ExitPitStop message)
    {
        bombButton.UpdateHUDData();
        shieldButton.UpdateHUDData();
        bezerkButton.UpdateHUDData();
    }

    /// <summary>
    /// Reinitializing before hiding means each button starts the new run reset and out of view.
    /// </summary>
    void LemmySpawned(LemmySpawned message)
    {
        bombButton.ReInit();
        shieldButton.ReInit();
        bezerkButton.ReInit();

        bombButton.Hide();
        shieldButton.Hide();
        bezerkButton.Hide();
    }
}
