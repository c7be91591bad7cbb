/*
 * PlayMaker action that writes the current sprint's number from GameFlow into storeSprintNumber
 * when entered, then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using ElvaRen.FFWD;

namespace ElvaRen.Tentacles2Touch
{
    [ActionCategory("ElvaRen")]
    public class GetSprintNumberAction : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        public FsmInt storeSprintNumber;

        public override void OnEnter()
        {
            storeSprintNumber.Value = GameFlow.currentSprint.sprintNumber;
            Finish();
        }
    }
}
