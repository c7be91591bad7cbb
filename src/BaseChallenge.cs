using ElvaRen.Framework.Localization;
using UnityEngine;

/// <summary>
/// A challenge the player works on. An instance makes itself the handler's active challenge when
/// it is created; subclasses count progress from messages in their own Start and call
/// ChallengeCompleted.
/// </summary>
public abstract class BaseChallenge : MonoBehaviour
{
	public enum ChallengeSuperCategory
	{
		SINGLE_RUN,
		GLOBAL
	}

	public string challengeID;
	public ChallengeSuperCategory superCategory;
	public string subCategory;
	/// <summary>
	/// -1 keeps the challenge out of the follow-up picks.
	/// </summary>
	public int difficultyIndex;
	public int maxProgress;
	public LocalizedString challengeName;
	/// <summary>
	/// May hold {0}, which is filled with maxProgress.
	/// </summary>
	public LocalizedString challengeDescription;
	public AtlasIcon icon;
	public CoinReward reward;
	public bool ShowChallengeProgress;

	protected int currentProgress;

	public bool IsCompleted { get; private set; }

	// Registered once: a global challenge hidden in endless mode stays the active one.
	protected void Awake()
	{
		ChallengeHandler.RegisterChallenge(this);
	}

	/// <summary>
	/// Reports only the first completion; the object lives on until the pit stop opens. The save
	/// game then holds no active challenge, which is how the pit stop finds the completed one.
	/// </summary>
	protected void ChallengeCompleted()
	{
		if (IsCompleted) return;
		IsCompleted = true;
		ChallengeHandler.ChallengeCompleted(this);
		ChallengeHandler.UnregisterChallenge(this);
	}

	public void SetProgress(int progress)
	{
		currentProgress = progress;
	}

	public ActiveChallengeData ToChallengeData()
	{
		return new ActiveChallengeData { challengeID = challengeID, progress = currentProgress };
	}

	public string GetProgressString()
	{
		return currentProgress + "/" + maxProgress;
	}

	public string GetDescriptionString()
	{
		return string.Format(challengeDescription.Text, maxProgress);
	}
}
