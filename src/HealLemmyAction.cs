/*
 * Replaces the base activation with an empty body, so the base version does not run.
 */
using UnityEngine;

public class HealLemmyAction : BaseAction
{

    protected override void DoOnActivate()
    {
        
    }

}
