/*
 * Stores how many revive tokens the player's vault holds into an FSM int, then finishes
 * immediately.
 */
using HutongGames.PlayMaker;
using ElvaRen.Tentacles2Shared;

namespace ElvaRen.Framework.PlayMaker
{
    [ActionCategory("ElvaRen")]
    public class GetReviveTokensAction : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        public FsmInt outReviveTokenCount;

        public override void Reset()
        {
            outReviveTokenCount = null;
        }

        public override void OnEnter()
        {
            // The count is looked up by the BrainCloudKey of the revive token item from the item
            // library, not by the item object itself.
            outReviveTokenCount.Value = IdentityHandler.Vault.Count(MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.ReviveToken.BrainCloudKey);

            Finish();
        }
    }
}
