/*
 * Buys one revive token from the vault when the coin balance covers the token's library price and
 * fires CanAffordEvent; otherwise it fires CantAffordEvent without buying.
 */
using HutongGames.PlayMaker;
using ElvaRen.Framework;

namespace ElvaRen.Framework.PlayMaker
{
	[ActionCategory("ElvaRen")]
	public class PurchaseReviveTokenAction : FsmStateAction
	{
		public FsmEvent CanAffordEvent;
		public FsmEvent CantAffordEvent;

		public override void Reset()
		{
		}

		public override void OnEnter()
		{
			// Equal counts as affordable: 50 coins against a price of 50 buys the token.
			if(IdentityHandler.Vault.Coins >= MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.ReviveToken.Price)
			{
				IdentityHandler.Vault.Buy(MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.ReviveToken, null);
				Fsm.Event(CanAffordEvent);
			}
			else
			{
				Fsm.Event(CantAffordEvent);
			}

			Finish();
		}
	}
}
