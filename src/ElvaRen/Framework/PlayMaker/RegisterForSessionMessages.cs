/*
 * Subscribes the owning FSM to StatsChanged messages and finishes at once. Each delivered message
 * sends the FSM event named "StatsChanged".
 */
namespace ElvaRen.Framework.PlayMaker
{
    using System;

    using HutongGames.PlayMaker;

    using static ElvaRen.Messages.Tentacles2Touch.SessionMessages;

    /// <summary>
    /// The register for session messages.
    /// </summary>
    public class RegisterForSessionMessages : FsmStateAction
    {
        public enum Messages
        {
            StatsChanged
        }

        /// <summary>
        /// The message to subscribe to; StatsChanged is the only value.
        /// </summary>
        public Messages ReadOnly;

        public override void OnEnter()
        {
            switch(this.ReadOnly)
                {
                case Messages.StatsChanged:
                    {
                        MessageSystem.Register<StatsChanged>(this.StatsChanged, this.Fsm.GameObject);
                        break;
                    }

                default:
                    throw new ArgumentOutOfRangeException();
            }

            this.Finish();
        }

        private void StatsChanged(StatsChanged message)
        {
            // The event is sent by name, so the FSM needs an event called exactly "StatsChanged"
            // for a transition to happen.
            this.Fsm.Event("StatsChanged");
        }
    }
}
