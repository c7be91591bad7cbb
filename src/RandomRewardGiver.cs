/*
 * Picks a reward by weighted random draw over the configured holders, repeating the draw
 * EggRewardChances times and keeping the draw with the highest rarity field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;


[System.Serializable]
[Category("Rewards")]
public class RandomRewardGiver : RewardGiver
{
	public List<RandomRewardHolder> rewards;

	public override BaseReward GenerateReward()
	{
		ScoreSettings settings = ItemEffectManager.Instance.GetSettings<ScoreSettings>();
		
		int totalChance = 0;
		foreach (RandomRewardHolder holder in rewards)
		{
			totalChance += holder.chance;
		}

		BaseReward bestReward = null;
		// Only a strictly higher rarity replaces the kept reward, so ties keep the earliest draw;
		// with zero draws null is returned.
		for (int i = 0; i < settings.EggRewardChances; ++i)
		{
			BaseReward reward = GetBestRandomReward(totalChance);
        	if (bestReward != null)
        	{
        	    if(reward.rarity > bestReward.rarity)
        	    {
        	        bestReward = reward;
        	    }
        	}
        	else
        	{
        	    bestReward = reward;
        	}
		}

        return bestReward;
	}

	private BaseReward GetBestRandomReward(int totalChance)
	{
		// E.g. chances 50, 30, 20 total 100 and give a value 0 to 99; 65 is not under 50 but is
		// under 80, selecting the second holder.
		int randomValue = UnityEngine.Random.Range(0, totalChance);

		int currentValue = 0;
		foreach (RandomRewardHolder holder in rewards)
		{
			currentValue += holder.chance;
			
			if (randomValue < currentValue)
			{
				if (holder.reward == null)
				{
					Debug.LogError("RandomRewardGiver: Reward was null!!!!");
					return null;
				}

				return holder.reward;
			}
		}

		// Reached when no running total exceeds the drawn value, such as when every chance is
		// zero.
		return null;
	}

	public override void GetPossibleRewards(List<BaseReward> outRewards)
	{
		outRewards.Clear();
		for(int i = 0; i < rewards.Count; ++i)
        {
			outRewards.Add(rewards[i].reward);
        }
	}
}

[System.Serializable]
public class RandomRewardHolder
{
	public int chance;
	public BaseReward reward;
}
