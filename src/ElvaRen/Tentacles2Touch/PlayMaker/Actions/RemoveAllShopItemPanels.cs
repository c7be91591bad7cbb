/*
 * Clears every item panel from the ShopItemHandler on the FSM's own GameObject, then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using ElvaRen.Tentacles2Touch.UI;

namespace ElvaRen.Tentacles2Touch.PlayMaker.Actions
{
	[ActionCategory("GameGUI")]
	public class RemoveAllShopItemPanels : FsmStateAction
	{

		public override void OnEnter ()
		{

			// Needs a ShopItemHandler component on the same GameObject as the FSM.
			ShopItemHandler shopItemHandler = Fsm.GameObject.GetComponent<ShopItemHandler>();
			shopItemHandler.RemoveAllItemPanels();
			
			Finish();
		}
	}
}	
