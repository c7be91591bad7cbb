/*
 * Removes a single item panel through the ShopItemHandler found on a separately configured
 * GameObject.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using ElvaRen.Tentacles2Touch.UI;

namespace ElvaRen.Tentacles2Touch.PlayMaker.Actions
{
	[ActionCategory("GameGUI")]
	public class RemoveShopItemPanel : FsmStateAction
	{
		[RequiredField]
		public FsmGameObject itemPanel;
		
		[RequiredField]
		public FsmGameObject shopItemHandler;
				
		public override void OnEnter ()
		{
			// With no panel set, the action only finishes. The handler object is looked up only
			// when a panel is given.
			if( itemPanel.Value != null ){
				ShopItemHandler it = shopItemHandler.Value.GetComponent<ShopItemHandler>();
				it.RemoveItemPanel(itemPanel.Value);
			}
			
			Finish();
		}
	}
}	
