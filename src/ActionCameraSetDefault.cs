using UnityEngine;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.CameraMessages;

/// <summary>
/// Asks the camera system to go back to its default controller, releasing any lock on it.
/// </summary>
public class ActionCameraSetDefault : BaseAction {
	
	protected override void DoOnActivate(){
		base.DoOnActivate ();

		MessageSystem.Send (new UnlockCamController());
		MessageSystem.Send (new ChangeToDefaultCamController());
	}
	
}
