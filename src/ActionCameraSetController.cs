using UnityEngine;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.CameraMessages;

/// <summary>
/// Hands the camera system a specific controller by message, so this action holds no camera state
/// itself. The controller keeps the camera, locked to this action, until the default controller is
/// asked for again or the action is reset.
/// </summary>
public class ActionCameraSetController : BaseAction {

	public BaseCameraController controller;

	protected override void DoOnActivate(){
		base.DoOnActivate ();

		MessageSystem.Send (new LockCamController (this));
		MessageSystem.Send (new SetCamController (controller, this));
	}

	protected override void DoOnReset(){
		MessageSystem.Send (new UnlockCamController ());
	}

}
