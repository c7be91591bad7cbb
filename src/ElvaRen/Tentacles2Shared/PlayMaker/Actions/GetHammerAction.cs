/*
 * Obtains a hammer item for the player and reports the outcome as FSM events. Hammers flagged
 * OnlyBuyWithRealMoney go through the vault's Buy call, and all others are granted through a
 * rewarded ad from AdHandler. Both paths report through a callback that raises Success on true and
 * Failed on false.
 */
using HutongGames.PlayMaker;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using Tentacles2Shared;

namespace ElvaRen.Tentacles2Shared.PlayMaker.Actions
{
    [ActionCategory("ElvaRen")]
    public class GetHammerAction : FsmStateAction
    {
        [ObjectType(typeof(ItemTypeHammer))]
        [RequiredField]
        public FsmObject HammerItem;
        public FsmEvent Success;
        public FsmEvent Failed;

        // Code that runs on entering the state.
        public override void OnEnter()
        {
            ItemTypeHammer item = this.HammerItem.Value as ItemTypeHammer;

            // The flag picks the path: true means a purchase, false means watching an ad for the
            // reward.
            if (item.OnlyBuyWithRealMoney)
            {
                IdentityHandler.Vault.Buy(this.HammerItem.Value as ItemTypeHammer, delegate(bool succes)
                {
                    if (succes)
                    {
                        Fsm.Event(Success);
                    }
                    else
                    {
                        Fsm.Event(Failed);
                    }
                });
            }
            else
            {
                MonoSingleton<AdHandler>.Instance.WatchAdForReward(this.HammerItem.Value as ItemTypeHammer, delegate(bool succes)
                {
                    if (succes)
                    {
                        Fsm.Event(Success);
                    }
                    else
                    {
                        Fsm.Event(Failed);
                    }
                });
            }
            // Finish runs as soon as the request is started, without waiting for either callback;
            // the Success or Failed event comes from the callback when the purchase or ad
            // completes.
            Finish();
        }
    }
}
