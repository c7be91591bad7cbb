using HutongGames.PlayMaker;
using static ElvaRen.Messages.Tentacles2Touch.UIMessages;

namespace ElvaRen.Framework.PlayMaker
{
    [ActionCategory("ElvaRen")]
    public class ReviveDuringLimboMessageAction : FsmStateAction
    {
        public override void Reset()
        {
        }

        public override void OnEnter()
        {
            // Uses up one revive token, then broadcasts ReviveDuringLimbo through the message
            // system, so the listeners read the count left after the decision.
            IdentityHandler.Vault.Consume(MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.ReviveToken.BrainCloudKey, 1, true);
            MessageSystem.Send(new ReviveDuringLimbo());

            Finish();
        }
    }
}
