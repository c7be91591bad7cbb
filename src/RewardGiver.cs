/*
 * Base for assets that produce a reward and list every reward they could produce.
 */
using UnityEngine;
using System.Collections.Generic;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;

[System.Serializable]
public abstract class RewardGiver : ScriptableObject
{
	public abstract BaseReward GenerateReward();

	public abstract void GetPossibleRewards(List<BaseReward> outRewards);
};
