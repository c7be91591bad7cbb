/*
 * Gives revive tokens: GenerateReward copies the localized texts into the display properties, and
 * both ApplyReward overloads give the configured count of the revive token item, ignoring the
 * reason and friend arguments.
 */
using System;
using BrainCloud;
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;
using UnityEngine;

[Category("Rewards")]
public class TokenReward : BaseReward
{
	[SerializeField]
	private LocalizedString RewardName;
	[SerializeField]
	private LocalizedString ShortDescription;
	[SerializeField]
	private LocalizedString LongDescription;

	/// <summary>
	/// Count given on each apply; reported under the ReviveToken category.
	/// </summary>
	public int tokens = 5;

	public override void GenerateReward()
	{
		this.RewardNameL = RewardName.Text;
		this.ShortDescriptionL = ShortDescription.Text;
		this.LongDescriptionL = LongDescription.Text;
	}

	public override void ApplyReward(string reason)
	{
		IdentityHandler.Vault.Give(ItemLibrary.Instance.ReviveToken.BrainCloudKey, tokens, true, String.Empty, String.Empty, String.Empty);
	}

	public override void ApplyReward(string reason, string friend)
	{
		IdentityHandler.Vault.Give(ItemLibrary.Instance.ReviveToken.BrainCloudKey, tokens, true, String.Empty, String.Empty, String.Empty);
	}

	public override ItemCategory AwardCategory
	{
		get { return ItemCategory.ReviveToken; }
	}

	public override float Rarity
	{
		get
		{
			return 0.0f;
		}
	}
}
