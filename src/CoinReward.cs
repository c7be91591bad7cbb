/*
 * A fixed coin reward: GenerateReward copies the localized texts into the display properties, and
 * both ApplyReward overloads credit the configured coin count to the vault, ignoring the friend
 * argument.
 */
using System;
using BrainCloud;
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;
using UnityEngine;

[Category("Rewards")]
public class CoinReward : BaseReward
{
	[SerializeField]
	private LocalizedString RewardName;
	[SerializeField]
	private LocalizedString ShortDescription;
	[SerializeField]
	private LocalizedString LongDescription;

	/// <summary>
	/// Amount credited on each apply; reported under the Gold category.
	/// </summary>
	public int coins = 100;

    public override void GenerateReward()
    {
		this.RewardNameL = RewardName.Text;
		this.ShortDescriptionL = ShortDescription.Text;
		this.LongDescriptionL = LongDescription.Text;
    }

	public override void ApplyReward(string reason)
	{
		IdentityHandler.Vault.Credit(reason, (uint)coins, false, String.Empty, true, String.Empty, String.Empty);
	}

	public override void ApplyReward(string reason, string friend)
	{
		IdentityHandler.Vault.Credit(reason, (uint)coins, false, String.Empty, true, String.Empty, String.Empty);
	}

	public override ItemCategory AwardCategory
	{
		get { return ItemCategory.Gold; }
	}

    public override float Rarity
    {
        get
        {
            return 0.0f;
        }
    }
}
