using System;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;

/// <summary>
/// Everything the player keeps between sessions, written as JSON locally and to the cloud. Upgrade
/// runs after every load and stamps the current layout version.
/// </summary>
[Serializable]
public class SaveGame
{
	/// <summary>
	/// The layout version; a save written by a newer build has a higher one.
	/// </summary>
	public const int CurrentVersion = 1;

	public int Version = CurrentVersion;
	public string GameCenterID;
	public string MachineId;

	#region Run in progress
	public int CurrentRunDuration;
	/// <summary>
	/// -1 when no run is saved.
	/// </summary>
	public int CurrentRunEyes = -1;
	public float CurrentRunDamage;
	public float CurrentRunMultiplier;
	public int CurrentPickedUpTombstones;
	public Guid CurrentRunID;
	public int CurrentPistops;
	public int CurrentReviveDecisions;

	[JsonIgnore]
	public int TombstonesPickedUp
	{
		get { return CurrentPickedUpTombstones; }
	}
	#endregion

	#region Progress
	public GameMode LastPlayedGameMode;
	public int ActiveTier;
	public int HighestTierReached;
	public int Highscore;
	public int LastLeaderboardScore;
	public bool HasBeenInPitstop;
	public bool HasHealedInShop;
	public bool HasWatchedIntro;
	public int CurrentTip;

	public bool BombsUnlocked;
	public bool ShieldUnlocked;
	public bool BezerkUnlocked;
	public bool BombTutorialShown;
	public bool ShieldTutorialShown;
	public bool BezerkTutorialShown;
	#endregion

	#region Challenges and stats
	public ActiveChallengeData activeChallenge = new ActiveChallengeData();
	public List<string> completedChallenges = new List<string>();
	public int ProceduralKillWithoutDamageChallengeCount;
	public int ProceduralTakeDamageChallengeCount;
	public int ProceduralGainMultiplierChallengeCount;

	public PlayerStats PlayerStats = new PlayerStats();
	public int TotalAdsWatched;
	public int TotalGoldEarned;
	public int GoldPurchased;
	#endregion

	#region Items
	/// <summary>
	/// The vault's own saved form, as the vault writes and reads it.
	/// </summary>
	public string VaultData;
	public ActiveVanityItemData activeVanityItems = new ActiveVanityItemData();
	public DateTime CoinDoublerLastGiven;
	/// <summary>
	/// Egg timers by the egg's BrainCloudKey.
	/// </summary>
	public Dictionary<string, DateTime> EggTimes = new Dictionary<string, DateTime>();
	#endregion

	#region Settings and identities
	public bool ToasNotificationsEnabled = true;
	/// <summary>
	/// Settings kept per platform, by platform name, so one save shared by two platforms keeps
	/// both.
	/// </summary>
	public Dictionary<string, PlatformSaveData> PlatformData = new Dictionary<string, PlatformSaveData>();
	public List<string> SocialIdentities;

	[JsonIgnore]
	public bool MusicOn
	{
		get { return GetPlatformSaveData().MusicOn; }
		set { GetPlatformSaveData().MusicOn = value; }
	}

	[JsonIgnore]
	public bool SoundOn
	{
		get { return GetPlatformSaveData().SoundOn; }
		set { GetPlatformSaveData().SoundOn = value; }
	}
	#endregion

	public PlatformSaveData GetPlatformSaveData()
	{
		string platform = Application.platform.ToString();
		PlatformSaveData data;
		if (!PlatformData.TryGetValue(platform, out data))
		{
			data = new PlatformSaveData { MusicOn = true, SoundOn = true };
			PlatformData.Add(platform, data);
		}
		return data;
	}

	public DateTime GetSaveGameEggTime(ItemTypeEgg egg)
	{
		DateTime time;
		EggTimes.TryGetValue(egg.BrainCloudKey, out time);
		return time;
	}

	public void SetSaveGameEggTime(ItemTypeEgg egg, DateTime time)
	{
		EggTimes[egg.BrainCloudKey] = time;
	}

	public string GetCurrentRunString()
	{
		return string.Format("Run {0}: eyes {1}, duration {2}, damage {3}, multiplier {4}, tombstones {5}, pitstops {6}, revive decisions {7}",
			CurrentRunID, CurrentRunEyes, CurrentRunDuration, CurrentRunDamage, CurrentRunMultiplier, CurrentPickedUpTombstones, CurrentPistops, CurrentReviveDecisions);
	}

	public void Upgrade()
	{
		Version = CurrentVersion;
	}
}
