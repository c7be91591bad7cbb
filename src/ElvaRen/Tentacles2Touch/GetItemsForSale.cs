/*
 * Copies this sprint's for-sale items from PitStopFlow into the output variables, one index at a
 * time.
 */
using UnityEngine;
using HutongGames.PlayMaker;

using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch {
	[ActionCategory("GameGUI")]
	/// <summary>
	/// Gets the items for sale.
	/// </summary>
	public class GetItemsForSale : FsmStateAction
	{	
		public FsmObject[] outItemTypesForSale;
		
		public override void Reset()
		{
			outItemTypesForSale = null;
		}

		public override void OnEnter()
		{	
			// The loop length comes from the output array, so the sale list needs at least that
			// many entries. Any extra sale items are ignored.
			for( int idx=0; idx < outItemTypesForSale.Length; ++idx) {
				outItemTypesForSale[idx].Value = PitStopFlow.Instance.ItemsForSaleThisSprint[idx];
			}

			Finish();
		}
	}
}
