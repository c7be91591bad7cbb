/*
 * A PlayMaker action that enables or disables the Collider held in an object variable, then
 * finishes at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ElvaRen.Framework.PlayMaker.Actions
{
    [ActionCategory("ElvaRen")]
    public class ActivateCollider : FsmStateAction
    {
        [UIHint(UIHint.FsmGameObject)]
        public FsmObject collider;
        public FsmBool enable;

        public override void Reset()
        {
            collider = null;
        }

        public override void OnEnter()
        {
            // The "as" cast gives null for anything that is not a Collider, so such values are
            // ignored without an error.
            Collider col = collider.Value as Collider;
            if(col != null)
            {
                col.enabled = enable.Value;
            }
            Finish();
        }
    }

}
