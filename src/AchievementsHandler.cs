using System;
using System.Collections.Generic;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.SocialMessages;

/// <summary>
/// Keeps the state of every achievement the game knows through its references, as a device with
/// no player signed in to the game service does: unlocks are recorded here and announced.
/// </summary>
public class AchievementsHandler : MonoRSCSingleton<AchievementsHandler, AchievementsHandler.Creator>
{
	public struct Creator : SingletonCreator
	{
		string SingletonCreator.ResourcePath { get { return "Core/RSC_AchievementsHandler"; } }
	}

	public static bool IsAchievementsLoaded { get; private set; }

	public AchievementReference[] AchievementReferences = new AchievementReference[0];

	private readonly List<AchievementData> achievements = new List<AchievementData>();

	public IEnumerable<AchievementData> Achievements
	{
		get { return achievements; }
	}

	protected override void Awake()
	{
		base.Awake();
		OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(gameObject);
		LoadAchievements();
	}

	/// <summary>
	/// Every achievement starts locked, named by its reference's localized texts and worth its
	/// reference's gamerscore.
	/// </summary>
	private void LoadAchievements()
	{
		for (int i = 0; i < AchievementReferences.Length; i++)
		{
			AchievementReference reference = AchievementReferences[i];
			achievements.Add(new AchievementData(reference.Achievement, false, reference.Gamerscore, null, reference.Title.Text, reference.HowToDescription.Text, reference.UnlockedDescription.Text, DateTimeOffset.MinValue));
		}
		IsAchievementsLoaded = true;
		MessageSystem.Send(new AchievementsLoaded());
	}

	/// <summary>
	/// Awarding an achievement that is already unlocked does nothing. An unlock is announced, and the
	/// pages that show achievements are told to reload them.
	/// </summary>
	public void AwardAchievement(AchievementId achievement)
	{
		AchievementData data = GetAchievementData(achievement);
		if (data == null || data.Unlocked)
		{
			return;
		}
		data.Unlocked = true;
		MessageSystem.Send(new AchievementWasUnlocked(data));
		MessageSystem.Send(new OnReloadAchievements());
	}

	public AchievementData GetAchievementData(AchievementId achievement)
	{
		return achievements.Find(data => data.Achievement == achievement);
	}

	public AchievementReference GetReference(AchievementId achievement)
	{
		return Array.Find(AchievementReferences, reference => reference.Achievement == achievement);
	}

	public int GetUnlockedGamerScore()
	{
		int score = 0;
		foreach (AchievementData data in achievements)
		{
			if (data.Unlocked)
			{
				score += data.Gamerscore;
			}
		}
		return score;
	}
}
