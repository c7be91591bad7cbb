namespace ElvaRen.Framework.PlayMaker.Actions
{
    using HutongGames.PlayMaker;

    /// <summary>
    /// The pause game action.
    /// </summary>
    public class PauseGameAction : FsmStateAction
    {
        /// <summary>
        /// The id keys the stop-time entry; pausing and resuming should pass the same id.
        /// </summary>
        public FsmString pauseID = "Pause";

        public FsmBool pauseOn = true;

        // Code that runs on entering the state.
        public override void OnEnter()
        {
            // True adds a stop-time entry for the id and false removes it, so each pause needs a
            // matching resume.
            if (this.pauseOn.Value)
            {
                TimeUtils.AddStopTime(this.pauseID.Value);
            }
            else
            {
                TimeUtils.RemoveStopTime(this.pauseID.Value);
            }

            this.Finish();
        }
    }
}
