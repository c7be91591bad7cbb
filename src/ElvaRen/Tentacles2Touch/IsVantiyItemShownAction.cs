/*
 * PlayMaker action that asks a gear item whether it is shown. It sends TrueEvent or FalseEvent to
 * match and stores the answer in storeResult.
 */
using ElvaRen.Tentacles2Touch;
using UnityEngine;
using HutongGames.PlayMaker;
using ElvaRen.FFWD;

namespace ElvaRen.Tentacles2Touch
{
    [ActionCategory("ElvaRen")]
    public class IsVantiyItemShownAction : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        [RequiredField]
        public FsmObject item;

        [UIHint(UIHint.Variable)]
        public FsmBool storeResult;

        public FsmEvent TrueEvent;
        public FsmEvent FalseEvent;

        public override void OnEnter()
        {
            // If item holds nothing or something other than ItemTypeGear, no event is sent and
            // storeResult is not written. The action still finishes.
            ItemTypeGear gear = this.item.Value as ItemTypeGear;
            if (gear != null)
            {
                bool result = gear.IsShown();

                if (result)
                {
                    Fsm.Event(TrueEvent);
                }
                else
                {
                    Fsm.Event(FalseEvent);
                }

                storeResult.Value = result;
            }

            Finish();
        }
    }
}
