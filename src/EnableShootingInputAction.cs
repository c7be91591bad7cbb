/*
 * Sends an enable-shooting message carrying disablerName when activated. It has no reset behaviour
 * of its own.
 */
using UnityEngine;
using static ElvaRen.Messages.Tentacles2Touch.InputMessages;

public class EnableShootingInputAction : BaseAction
{

    public string disablerName;

    protected override void DoOnActivate()
    {
        base.DoOnActivate();
        ElvaRen.Framework.MessageSystem.Send(new EnableShootingInput(disablerName));
    }
}
