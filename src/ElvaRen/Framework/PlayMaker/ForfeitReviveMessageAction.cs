/*
 * Sends a ForfeitRevive message through MessageSystem when the state is entered, then finishes the
 * action at once in the same frame.
 */
using HutongGames.PlayMaker;
using static ElvaRen.Messages.Tentacles2Touch.UIMessages;

namespace ElvaRen.Framework.PlayMaker
{
    [ActionCategory("ElvaRen")]
    public class ForfeitReviveMessageAction : FsmStateAction
    {
        public override void Reset()
        {
        }

        public override void OnEnter()
        {
            MessageSystem.Send(new ForfeitRevive());

            Finish();
        }
    }
}
