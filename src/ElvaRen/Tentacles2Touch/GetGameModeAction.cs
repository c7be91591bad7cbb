/*
 * Stores the session's current game mode into an FSM enum and raises one of two events based on
 * that mode.
 */
using HutongGames.PlayMaker;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Shared;

namespace ElvaRen.Tentacles2Touch
{
    [ActionCategory("ElvaRen")]
    public class GetGameModeAction : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        [ObjectType(typeof(GameMode))]
        public FsmEnum outGameMode;

        public FsmEvent CampaingEvent;
        public FsmEvent EndlessEvent;

        public override void Reset()
        {
            outGameMode = null;
            CampaingEvent = null;
            EndlessEvent = null;
        }

        public override void OnEnter()
        {
            outGameMode.Value = MonoSingleton<SessionHandler>.Instance.GameMode;

            // Only Campaign raises CampaingEvent; every other GameMode value, not just Endless,
            // raises EndlessEvent.
            if(MonoSingleton<SessionHandler>.Instance.GameMode == GameMode.Campaign)
            {
                Fsm.Event(CampaingEvent);
            }
            else
            {
                Fsm.Event(EndlessEvent);
            }

            Finish();
        }
    }
}
