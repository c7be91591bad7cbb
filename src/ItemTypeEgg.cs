/*
 * An egg item carries a hatch time in days (fractions allowed), two hammer store keys, and an
 * effect whose reward giver produces the reward when GenerateReward is called.
 */
using JsonFx.Json;
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;
using ElvaRen.Tentacles2Touch;
using UnityEngine;

[System.Serializable]
public class ItemTypeEgg : ItemType
{
    public LocalizedString MatchText;

    public ItemEffectEgg eggEffect;

	public float DaysToHatch {
		get
		{
			return this._daysToHatch;
		}
		set
		{
			this._daysToHatch = value;
		}
	}

	public string HammerKey {
		get {
			// HammerKey maps to the Google key and HammerKeyBC to the iOS key.
			return _googleHammerKey;
		}
		set {
			_googleHammerKey = value;
		}
	}

	public string HammerKeyBC {
		get {
			return _iOSHammerKey;
		}
	}

	[SerializeField]
	private float _daysToHatch;

	[SerializeField]
	private string _googleHammerKey;
	[SerializeField]
	private string _iOSHammerKey;

	public BaseReward GenerateReward() 
	{
		return eggEffect.reward.GenerateReward();
	}
}

[System.Serializable]
public class ItemEffectEgg
{
    [JsonIgnore]
    public RewardGiver reward;
}
