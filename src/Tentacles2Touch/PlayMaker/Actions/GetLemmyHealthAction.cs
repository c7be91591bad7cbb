/*
 * Copies Lemmy's current health into an FSM float, either once or on every frame depending on
 * everyFrame. OnEnter takes the first reading. When everyFrame is true the action stays running,
 * and OnUpdate repeats the reading each frame.
 */
using ElvaRen.Tentacles2Touch;
using HutongGames.PlayMaker;
using UnityEngine;
using Tentacles2Shared;

namespace Tentacles2Touch.PlayMaker.Actions
{
    [ActionCategory("GameGUI")]
    public class GetLemmyHealthAction : FsmStateAction
    {
        [RequiredField]
        public FsmFloat storeHealth;
        public FsmBool everyFrame;

        public override void OnUpdate()
        {
            // While no Lemmy instance exists, the frame is skipped and storeHealth keeps its last
            // value.
            if (Lemmy.Instance == null) { return; }
            storeHealth.Value = Lemmy.Instance.healthLogic.Health;
        }

        public override void OnEnter()
        {
            if (Lemmy.Instance == null)
            {
                // Without a Lemmy instance, a one-shot action still finishes here. An every-frame
                // action keeps running so that OnUpdate can pick up the health once an instance
                // appears.
                if (!everyFrame.Value) Finish();
                return;
            }
            storeHealth.Value = Lemmy.Instance.healthLogic.Health;

            if(!everyFrame.Value) Finish();
        }
    }
}
