/*
 * Sorts a hammer item for the shop by whether it can only be bought with real money, and publishes
 * its store price.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("GameGUI")]
public class IsHammerIAP : FsmStateAction {
	[RequiredField]
	[ObjectType(typeof(ItemTypeHammer))]
	public FsmObject HammerItem;
	
	[UIHint(UIHint.Variable)]
	public FsmString priceString;
	
	public FsmEvent IsForSale;
	public FsmEvent IsForSaleNoPriceYet;
	public FsmEvent NotForSale;

	public override void OnEnter() {
		base.OnEnter();
		
		if( (HammerItem.Value as ItemTypeHammer).OnlyBuyWithRealMoney ){
			string newItemPrice = (HammerItem.Value as ItemTypeHammer).InAppData.FormattedPrice;
			Debug.Log("Setting ÍAP price on "+HammerItem.Value.name+"  priceString: "+(string.IsNullOrEmpty(newItemPrice)?"-":newItemPrice));
			
			// A missing price and the placeholder "-" are handled the same way: priceString
			// becomes "-" and IsForSaleNoPriceYet fires.
			if( string.IsNullOrEmpty(newItemPrice) || newItemPrice == "-" ){
				priceString.Value = "-";
				Fsm.Event( IsForSaleNoPriceYet );
			}else{
				priceString.Value = newItemPrice;
				Fsm.Event( IsForSale );
			}
		}else{
			// Items that can be bought in-game take this path, and priceString is left untouched.
			Fsm.Event( NotForSale );
		}
	}
}
