/*
 * Always produces the one configured reward, and lists only that reward as possible.
 */
using UnityEngine;
using ElvaRen.Framework;
using System.Collections.Generic;
using ElvaRen.Tentacles2Touch;

[System.Serializable]
[Category("Rewards")]
public class SingleRewardGiver : RewardGiver
{
	public BaseReward reward;

	public override BaseReward GenerateReward()
	{
		return reward;
	}

	public override void GetPossibleRewards(List<BaseReward> outRewards)
	{
		// Clearing first leaves the list holding exactly this reward.
		outRewards.Clear();
		outRewards.Add(reward);
	}

};
