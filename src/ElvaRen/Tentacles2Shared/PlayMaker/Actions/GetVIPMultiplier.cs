/*
 * PlayMaker action that copies the VIP multiplier from the score settings into a required float
 * variable when entered, then finishes at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using ElvaRen.FFWD;

namespace ElvaRen.Tentacles2Shared.PlayMaker.Actions
{
    [ActionCategory("ElvaRen")]
    public class GetVIPMultiplier : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        [RequiredField]
        public FsmFloat storeVIPMultiplier;

        public override void Reset()
        {
            storeVIPMultiplier = null;
        }

        public override void OnEnter()
        {
            // Get is called on every entry; the action does not cache the settings object.
            storeVIPMultiplier.Value = ElvaRen.Tentacles2Touch.EffectSetting<ScoreSettings, ScoreEffect>.Get().VIPMultiplier;
            Finish();
        }
    }
}
