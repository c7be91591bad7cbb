/*
 * Sends a release-all-tentacles message on activation, without running the base activation.
 */
using UnityEngine;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;

public class ReleaseAllTentaclesAction : BaseAction
{
    protected override void DoOnActivate()
    {
        ElvaRen.Framework.MessageSystem.Send(new ReleaseAllTentacles());
    }
}
