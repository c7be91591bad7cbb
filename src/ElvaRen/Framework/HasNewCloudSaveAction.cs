/*
 * Routes the state machine by whether a cloud merge is pending: on entry it reads
 * SaveGameHelper.MustDoCloudMerge once, sends TrueEvent or FalseEvent, and finishes.
 */
namespace ElvaRen.Framework
{
    using HutongGames.PlayMaker;

    /// <summary>
    /// The has new cloud save action.
    /// </summary>
    [ActionCategory("ElvaRen")]
    public class HasNewCloudSaveAction : FsmStateAction
    {
        public FsmEvent TrueEvent;

        public FsmEvent FalseEvent;

        public override void Reset()
        {
            this.TrueEvent = null;
            this.FalseEvent = null;
        }

        public override void OnEnter()
        {
            // The flag is read only on entry, so a change to it while the state is active sends
            // nothing.
            if (SaveGameHelper.MustDoCloudMerge)
            {
                this.Fsm.Event(this.TrueEvent);
            }
            else
            {
                this.Fsm.Event(this.FalseEvent);
            }

            this.Finish();
        }
    }
}
