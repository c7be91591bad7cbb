/*
 * Grants one of three power resources drawn at random, or coins in its place when the drawn
 * resource is still locked. GenerateReward picks the resource and fills the display text and icon,
 * and ApplyReward later pays out from that stored choice, so it must run after GenerateReward.
 * AwardCategory reports the same choice to callers.
 */
using System;
using UnityEngine;
using ElvaRen.Framework;
using BrainCloud;
using ElvaRen.Framework.Localization;
using ElvaRen.Tentacles2Touch;

[Category("Rewards")]
public class AmmoReward : BaseReward
{
	/// <summary>
	/// Units of the resource given, and also the multiplier for its Price in the coin replacement.
	/// </summary>
	public int Amount = 1;
	/// <summary>
	/// Null until GenerateReward runs; AwardCategory reports Life while it is null.
	/// </summary>
	private ItemTypePowerResource selectedResource = null;

	public LocalizedString BezerkRewardName;
	public LocalizedString BezerkShortDescription;
	public LocalizedString BezerkLongDescription;
	public LocalizedString BombRewardName;
	public LocalizedString BombShortDescription;
	public LocalizedString BombLongDescription;
	public LocalizedString ShieldRewardName;
	public LocalizedString ShieldShortDescription;
	public LocalizedString ShieldLongDescription;
	public AtlasIcon PayoutIcon;
	
	public override void GenerateReward()
	{
		// Also sets the resource's name, descriptions and icon as a side effect; the locked branch
		// below overwrites them.
		selectedResource = GetRandomResource();

		if (selectedResource.IsUnlocked() == false)
		{
			GlobalLocalizationsManager.ItemStringsContainer container = GlobalLocalizationsManager.Instance.Rewards.GetRandomRewardStringSet();
			// E.g. Price 40 and Amount 3 give 120 coins, shown as "120 " followed by the
			// replacement name.
			uint NewCoins = (uint)(selectedResource.Price * this.Amount);
			this.RewardNameL = NewCoins.ToString() + " " + container.CoinsReplacementName.Text;
			this.ShortDescriptionL = container.CoinsReplacementShortDescription.Text;
			this.LongDescriptionL = container.CoinsReplacementLongDescription.Text;
			this.Icon = PayoutIcon;
		}
	}
	
	public override void ApplyReward(string reason)
	{
		GiveReward(reason);
	}

	public override void ApplyReward(string reason, string friend)
	{
		GiveReward(reason);
	}

	/// <summary>
	/// Unlock state is checked again here rather than reused from GenerateReward, so the state at
	/// apply time decides between the resource and the coin payout.
	/// </summary>
	private void GiveReward(string reason)
	{
		if (selectedResource.IsUnlocked() == true)
		{
			IdentityHandler.Vault.Give(selectedResource.BrainCloudKey, Amount, true, String.Empty, String.Empty, String.Empty);
		}
		else
		{
			IdentityHandler.Vault.Credit(reason, (uint)(selectedResource.Price * this.Amount), false, String.Empty, true, String.Empty, String.Empty);
		}
	}

	private ItemTypePowerResource GetRandomResource()
	{
		// The integer Range excludes its upper bound, so the index is 0, 1 or 2, and default
		// handles 2.
		int resourceIndex = UnityEngine.Random.Range(0, 3);
		switch (resourceIndex)
		{
			case 0:
				this.RewardNameL = this.BezerkRewardName.Text;
				this.ShortDescriptionL = this.BezerkShortDescription.Text;
				this.LongDescriptionL = this.BezerkLongDescription.Text;
				this.Icon = ItemLibrary.Instance.bezerkResource.icon;
				return ItemLibrary.Instance.bezerkResource;
			case 1:
				this.RewardNameL = this.BombRewardName.Text;
				this.ShortDescriptionL = this.BombShortDescription.Text;
				this.LongDescriptionL = this.BombLongDescription.Text;
				this.Icon = ItemLibrary.Instance.bombResource.icon;
				return ItemLibrary.Instance.bombResource;
			default:
				this.RewardNameL = this.ShieldRewardName.Text;
				this.ShortDescriptionL = this.ShieldShortDescription.Text;
				this.LongDescriptionL = this.ShieldLongDescription.Text;
				this.Icon = ItemLibrary.Instance.shieldResource.icon;
				return ItemLibrary.Instance.shieldResource;
		}
	}

	public override ItemCategory AwardCategory
	{
		get
		{
			if (selectedResource != null)
			{
				if (selectedResource.IsUnlocked() == true)
				{
					return selectedResource.Category;
				}
				else
				{
					return ItemCategory.Gold;
				}
			}
			else
			{
				return ItemCategory.Life;
			}
		}
	}

    public override float Rarity
    {
        get
        {
            return 0.0f;
        }
    }
}
