/*
 * Writes the price of the next item in a category to a label and shows or hides a discount badge.
 */
using UnityEngine;
using HutongGames.PlayMaker;

using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch {
	[ActionCategory("GameGUI")]
	public class SetPriceOfNextItemAction : FsmStateAction
	{		
		public ItemCategory ItemCategory;
		
		public UILabel PriceLabel;
		
		public UILocalizeLabel DiscountLabel;
		public GameObject DiscountGO;

		public override void Reset()
		{

		}

		public override void OnEnter()
		{	
			ItemType nextItem = ItemLibrary.Instance.NextItemInCategory( ItemCategory );
			
			if( nextItem != null ){
				PriceLabel.text = nextItem.Price.ToString();
				
				if( nextItem.Discount > 0 ){
					DiscountGO.SetActive(true);
					// The discount is multiplied by 100 for display, so a Discount of 0.25 is
					// passed as 25.
					DiscountLabel.SetFormatStrings( nextItem.Discount * 100 );
				}else{
					DiscountGO.SetActive(false);
				}
			}else{
				// When there is no next item, the badge is hidden and PriceLabel keeps its
				// previous text.
				DiscountGO.SetActive(false);
			}
			
			Finish();
		}
	}
}
