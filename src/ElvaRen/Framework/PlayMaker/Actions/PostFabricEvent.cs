/*
 * Posts the event of an assigned FabricAudioEventTrigger when the state is entered and finishes
 * immediately. With no trigger assigned, it just finishes.
 */
namespace ElvaRen.Framework.PlayMaker.Actions
{
    using HutongGames.PlayMaker;

    /// <summary>
    /// The post fabric event.
    /// </summary>
    [ActionCategory("ElvaRen")]
    public class PostFabricEvent : FsmStateAction
    {
        public FabricAudioEventTrigger eventTrigger;

        public override void Reset()
        {
            this.eventTrigger = null;
        }

        public override void OnEnter()
        {
            if (this.eventTrigger != null)
            {
                this.eventTrigger.PostEvent();
            }

            this.Finish();
        }
    }
}
