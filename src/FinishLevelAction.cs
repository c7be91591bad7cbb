/*
 * Starts the level finish sequence by message on activation, and marks its position in the editor
 * with a level-exit gizmo icon.
 */
using UnityEngine;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;

public class FinishLevelAction : BaseAction
{
    protected override void DoOnActivate()
    {
        base.DoOnActivate();
        ElvaRen.Framework.MessageSystem.Send(new StartFinishLevelSequence());

    }
    

    private void OnDrawGizmos()
    {
        Gizmos.DrawIcon(transform.position, "icon_level_exit");
    }
}
