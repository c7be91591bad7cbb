/*
 * A PlayMaker action that checks whether a GameObject is active in the hierarchy. It writes the
 * answer into a bool variable, sends the True or False event, and finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ElvaRen.Framework.PlayMaker
{
    [ActionCategory("ElvaRen")]
    public class GameObjectIsActive : FsmStateAction
    {
        [UIHint(UIHint.FsmGameObject)]
        public FsmGameObject targetGameObject;

        public FsmBool outResult;

        public FsmEvent True;
        public FsmEvent False;

        public override void Reset()
        {
            outResult = null;
            True = null;
            False = null;
            targetGameObject = null;
        }

        public override void OnEnter()
        {
            // A null target counts as inactive. activeInHierarchy is true only when the object and
            // all of its parents are active.
            if(targetGameObject.Value != null && targetGameObject.Value.activeInHierarchy)
            {
                outResult.Value = true;
                Fsm.Event(True);
                Finish();
            }
            else
            {
                outResult.Value = false;
                Fsm.Event(False);
                Finish();
            }
        }
    }
}
