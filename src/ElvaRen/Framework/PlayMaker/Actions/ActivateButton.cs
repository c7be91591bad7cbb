/*
 * A PlayMaker action that turns the UIButton component on a chosen GameObject on or off, refreshes
 * its color right away or gradually as set, and finishes in the same frame.
 */
using UnityEngine;
using HutongGames.PlayMaker;

namespace ElvaRen.Framework.PlayMaker.Actions
{
    [ActionCategory("ElvaRen")]
    public class ActivateButton : FsmStateAction
    {
        [UIHint(UIHint.FsmGameObject)]
        public FsmGameObject button;
        public FsmBool enable;
        public FsmBool immediate;

        public override void Reset()
        {
            button = null;
            immediate = null;
            button = null;
        }

        public override void OnEnter()
        {
            // GetComponent runs on button.Value, so the GameObject variable must be set. A target
            // without a UIButton is skipped quietly.
            UIButton uiButton = button.Value.GetComponent<UIButton>();
            if (uiButton != null)
            {
                uiButton.enabled = enable.Value;
                uiButton.UpdateColor(immediate.Value);
            }
            Finish();
        }
    }

}
