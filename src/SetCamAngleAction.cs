/*
 * Sends the configured camera angle index to the camera system by message when activated.
 */
using UnityEngine;
using static ElvaRen.Messages.Tentacles2Touch.CameraMessages;

public class SetCamAngleAction : BaseAction
{
    public int camAngleIndex;

    protected override void DoOnActivate()
    {
        base.DoOnActivate();
        ElvaRen.Framework.MessageSystem.Send(new SetCameraAngle(camAngleIndex));
    }
}
