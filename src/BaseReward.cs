/*
 * Base for reward assets: GenerateReward fills the display strings and icon, ApplyReward pays the
 * reward out, and AwardCategory and Rarity describe it.
 */
using UnityEngine;
using BrainCloud;

using System;
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;


[System.Serializable]
public abstract class BaseReward : ScriptableObject
{
    /// <summary>
    /// Weight compared by RandomRewardGiver when keeping one of several draws; it is separate from
    /// the Rarity property.
    /// </summary>
    public float rarity = 1.0f;

    public string RewardNameL { get; protected set; }
    public string ShortDescriptionL { get; protected set; }
    public string LongDescriptionL { get; protected set; }
    public AtlasIcon Icon { get; protected set; }

    public abstract ItemCategory AwardCategory { get; }
    public abstract float Rarity { get; }

    public abstract void GenerateReward();

	public abstract void ApplyReward(string reason);
	public abstract void ApplyReward(string reason, string friend);
}
