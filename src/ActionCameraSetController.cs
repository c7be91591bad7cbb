using UnityEngine;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.CameraMessages;

/// <summary>
/// Hands the camera system a specific controller by message, so this action holds no camera state
/// itself.
/// </summary>
public class ActionCameraSetController : BaseAction {

	public BaseCameraController controller;

	protected override void DoOnActivate(){
		base.DoOnActivate ();

		MessageSystem.Send (new SetCamController (controller));
	}

}
