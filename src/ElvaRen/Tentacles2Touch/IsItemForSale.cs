/*
 * Decides whether an item is for sale, writes the answer to storeResult, and sends IsForSale or
 * NotForSale to match.
 */
using UnityEngine;

using HutongGames.PlayMaker;

using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch {
	[ActionCategory("GameGUI")]
	public class IsItemForSale : FsmStateAction
	{	
		[RequiredField]
		[ObjectType( typeof( ItemType ))]
		public FsmObject Item;
		
		[UIHint(UIHint.Variable)]
		public FsmBool storeResult;
		
		public FsmEvent IsForSale;
		public FsmEvent NotForSale;

		public override void OnEnter()
		{	

			if( Item.Value != null ) {
				var item = Item.Value as ItemTypeGear;
				if( item != null ) {
					// Gear is for sale when it has no predecessor, or its predecessor is already
					// in the vault, and the item itself is not. For example, owning tier 1 but not
					// tier 2 makes tier 2 for sale.
					if( item.PreviousGearItem == null || IdentityHandler.Vault.Has(item.PreviousGearItem) )
					{
						if(!IdentityHandler.Vault.Has(item)) {
							storeResult.Value = true;
							Fsm.Event( IsForSale );
							Finish();
							return;
						}
					}
				}
				
				// Gear that fails that test, and any non-gear item, still counts as for sale if
				// Equals finds it in this sprint's sale list.
				for( int idx=0; idx < PitStopFlow.Instance.ItemsForSaleThisSprint.Length; ++idx ) {
					if( Item.Value.Equals(PitStopFlow.Instance.ItemsForSaleThisSprint[idx])){
						storeResult.Value = true;
						Fsm.Event( IsForSale );
						Finish();
						return;
					}
				}
			}
			
			// Also reached when Item holds no value at all.
			storeResult.Value = false;
			Fsm.Event( NotForSale );
			
			Finish();
		}
	}
}
