using UnityEngine;

using ElvaRen.Framework;
using ElvaRen.Messages;

/// <summary>
/// Persists across scenes in the permanent framework folder. Watches app focus, pause and
/// resolution events to stop gameplay, and reports device orientation changes.
/// </summary>
public class AppFocusHandler : MonoSingleton<AppFocusHandler> {

    private DeviceOrientation _deviceOrientation = DeviceOrientation.Unknown;
    private bool doNotPauseOnResume = false; // Used to determine if we will pause or resume because we just launched a different app like for instance if and ad should show

    protected override void Awake()
    {
        base.Awake();
        OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(this.gameObject);
        MessageSystem.Register<ElvaRen.Messages.Tentacles2Touch.GraphicsMessages.ResolutionChanged>(OnResolutionChange, this);
        // An ad, social connect or purchase leaves the app, so the next resume must not open the
        // pause menu.
        MessageSystem.Register<ElvaRen.Messages.Tentacles2Touch.AdMessages.OnAdShow>(c => doNotPauseOnResume = true, this);
        MessageSystem.Register<ElvaRen.Messages.Tentacles2Touch.SocialMessages.Connect>(c => doNotPauseOnResume = true, this);
        MessageSystem.Register<CommerceMessages.PurchaseIAP>(c => doNotPauseOnResume = true, this);
    }

    /// <summary>
    /// Only a resume acts here; on a resume the flag is cleared whether or not the menu opened.
    /// </summary>
    void OnApplicationPause(bool pauseStatus) {
        if(pauseStatus == true)
        {
        }
        else
        {
            // If we will not do not skip the pause menu. Basic rule for skipping is that we just want to pause if the app lost focus first and then the pause menu will stop gameplay 
            if (!doNotPauseOnResume)
            {
                OpenPauseMenu();
            }

            doNotPauseOnResume = false;                     // Always reset doNotPauseOnResume
        }
    }

    void Update()
    {
        // Starts as Unknown, so the first frame with a known orientation sends a message.
        if (Input.deviceOrientation != _deviceOrientation)
        {
            _deviceOrientation = Input.deviceOrientation;
            MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.InputMessages.DeviceOrientationChanged(_deviceOrientation));
        }
    }

    void OnApplicationQuit()
    {
        // The session is saved on quit only while in the pitstop state.
        if (Core.GlobalState == Core.State.InPitstop)
        {
            SessionHandler.Instance.Save();
        } 
    }
    
    void OnApplicationFocus(bool focus) {
        // Adds a named stop reason on focus loss and removes the same name on regain; the two
        // names must match.
        if(!focus) {
            TimeUtils.AddStopTime("NotInFocus");
        }
        else {
            TimeUtils.RemoveStopTime("NotInFocus");
        }

        // If we will not do not skip the pause menu. Basic rule for skipping is that we just want to pause if the app lost focus first and then the pause menu will stop gameplay 
        if (!doNotPauseOnResume)
        {
            OpenPauseMenu();
        }
        
        if (focus)
        {
            doNotPauseOnResume = false;                     // Always reset doNotPauseOnResume
            MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.GraphicsMessages.FocusGained());
        }
        else
        {
            MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.GraphicsMessages.FocusLost());
        }
    }

    void OnResolutionChange(ElvaRen.Messages.Tentacles2Touch.GraphicsMessages.ResolutionChanged message)
    {
        // Pause when the resolution changes. The LGR paste that will end up on top of the changed resolution has issues because the wrong aspect ratio gets cached and reused
        OpenPauseMenu();
    }

    /// <summary>
    /// Only broadcasts during gameplay, so a call from any other state does nothing.
    /// </summary>
    private static void OpenPauseMenu()
    {
        if (Core.GlobalState == Core.State.InGameplay)
        {
            PlayMakerFSM.BroadcastEvent("OpenPauseMenu");
        }
    }
}
