/*
 * Sends a disable-shooting message carrying disablerName on activation, and on reset sends the
 * matching enable message with the same name, so that name pairs the two.
 */
using UnityEngine;
using static ElvaRen.Messages.Tentacles2Touch.InputMessages;

public class DisableShootingInputAction : BaseAction
{

    public string disablerName;

    protected override void DoOnActivate()
    {
        base.DoOnActivate();

        ElvaRen.Framework.MessageSystem.Send(new DisableShootingInput (disablerName));
    }

    protected override void DoOnReset()
    {
        base.DoOnReset();
        ElvaRen.Framework.MessageSystem.Send(new EnableShootingInput (disablerName));
    }
}
