/*
 * Sends a materialize-after-respawn message when activated; the receiver decides what that does.
 */
using UnityEngine;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;

public class MaterializeAfterRespawnAction : BaseAction
{
    protected override void DoOnActivate()
    {
        base.DoOnActivate();
        ElvaRen.Framework.MessageSystem.Send(new MaterializeAfterRespawn());
    }
}
