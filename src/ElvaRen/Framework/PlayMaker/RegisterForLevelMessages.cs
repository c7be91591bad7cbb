/*
 * Subscribes the owning FSM to a level message through MessageSystem and finishes right after
 * registering. From then on, the handler sends Event to the FSM whenever a
 * SprintLoadingInPitstopDone message is delivered.
 */
namespace ElvaRen.Framework.PlayMaker
{
    using System;

    using HutongGames.PlayMaker;

    using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;

    /// <summary>
    /// The register for level messages.
    /// </summary>
    public class RegisterForLevelMessages : FsmStateAction
    {
        /// <summary>
        /// Selects which message to subscribe to; SprintLoadedInPitstop is its only value.
        /// </summary>
        public enum Messages
        {
            SprintLoadedInPitstop
        }

        public Messages Message;

        public FsmEvent Event;

        public override void Reset()
        {
            this.Event = null;
        }

        public override void OnEnter()
        {
            switch(this.Message)
            {
                case Messages.SprintLoadedInPitstop:
                {
                    MessageSystem.Register<SprintLoadingInPitstopDone>(this.SprintLoadingDone, this.Fsm.GameObject);
                    break;
                }

                default:
                    // An enum value with no case, such as a cast integer, throws before Finish is
                    // reached.
                    throw new ArgumentOutOfRangeException();
            }

            this.Finish();
        }

        private void SprintLoadingDone(SprintLoadingInPitstopDone message)
        {
            this.Fsm.Event(this.Event);
        }
    }
}
