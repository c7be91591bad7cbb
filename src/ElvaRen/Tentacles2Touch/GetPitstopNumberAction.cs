/*
 * Copies GameFlow's pitstop exit counter into an FSM int once on entering the state, then
 * finishes.
 */
using HutongGames.PlayMaker;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Shared;

namespace ElvaRen.Tentacles2Touch
{
    [ActionCategory("ElvaRen")]
    public class GetPitstopNumberAction : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        public FsmInt storePitstopNumber;

        public override void OnEnter()
        {
            storePitstopNumber.Value = GameFlow.PitstopExitCounter;
            
            Finish();
        }
    }
}
