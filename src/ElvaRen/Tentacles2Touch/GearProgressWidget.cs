/*
 * Shows one gear item's level and icon, and switches overlays by whether the player's vault holds
 * it. SetGear must run before Refresh, which reads the stored gear.
 */
using UnityEngine;
using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch
{
	public class GearProgressWidget : MonoBehaviour 
	{
		public UILabel ItemLevelLabel;
		public UISprite ItemSprite;
		public GameObject OwnedOverlay;
		public GameObject LockedOverlay;
		public GameObject ForSaleOverlay;
		public GameObject SpecialOfferOverlay;

		ItemTypeGear m_gear;

		public void SetGear(ItemTypeGear gear)
		{
			m_gear = gear;
			// "000" pads the level to three digits, e.g. level 7 gives GearWidget_007.
			gameObject.name = "GearWidget_" + gear.GearLevel.ToString("000");
			if(ItemLevelLabel != null)
			{
				ItemLevelLabel.text = gear.GearLevel.ToString();
			}
			if(ItemSprite != null)
			{
				ItemSprite.atlas = gear.icon.Atlas;
				ItemSprite.spriteName = gear.icon.SpriteName;
				ItemSprite.color = gear.icon.Color;
			}
		}

		internal void Refresh ()
		{
			// An owned item shows only the owned overlay, any other item shows only the locked
			// overlay, and the for-sale and special-offer overlays are hidden in both cases.
			if(IdentityHandler.Vault.Has(m_gear))
			{
				OwnedOverlay.SetActive(true);
				if(LockedOverlay)
				{
					LockedOverlay.SetActive(false);
				}
				if(ForSaleOverlay)
				{
					ForSaleOverlay.SetActive(false);
				}
				if(SpecialOfferOverlay)
				{
					SpecialOfferOverlay.SetActive(false);
				}
			}
			else
			{
				OwnedOverlay.SetActive(false);
				LockedOverlay.SetActive(true);
				if(ForSaleOverlay)
				{
					ForSaleOverlay.SetActive(false);
				}
				if(SpecialOfferOverlay)
				{
					SpecialOfferOverlay.SetActive(false);
				}
			}
		}
	}
}
