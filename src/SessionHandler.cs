using System;
using UnityEngine;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using static ElvaRen.Messages.Tentacles2Touch.IdentityMessages;
using static ElvaRen.Messages.Tentacles2Touch.PowerMessages;
using static ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using static ElvaRen.Messages.Tentacles2Touch.SocialMessages;

/// <summary>
/// Owns the save game and the sessions of the current run and sprint. The local save is loaded
/// when the handler is created; the cloud copy once the identity is settled.
/// </summary>
public class SessionHandler : MonoSingleton<SessionHandler>
{
	private static GameSession gameSession;
	private static readonly SprintSession sprintSession = new SprintSession();

	private SaveGameHelper saveGameHelper;

	/// <summary>
	/// Created on first use: it registers for run messages for good and reads the tiers.
	/// </summary>
	public static GameSession GameSession
	{
		get
		{
			if (gameSession == null)
			{
				gameSession = new GameSession();
			}
			return gameSession;
		}
	}

	public static SprintSession SprintSession
	{
		get { return sprintSession; }
	}

	public SaveGame SaveGame
	{
		get { return saveGameHelper.Game; }
	}

	/// <summary>
	/// Setting it also records it as the mode the next start opens with.
	/// </summary>
	public GameMode GameMode
	{
		get { return SaveGame.LastPlayedGameMode; }
		set { SaveGame.LastPlayedGameMode = value; }
	}

	public bool ForceIntroOnRestart { get; set; }

	/// <summary>
	/// The highscore before the last run was cashed in.
	/// </summary>
	public int OldHighscore { get; private set; }

	public bool WasLastCloudSaveSuccessfull { get; private set; }

	protected override void Awake()
	{
		base.Awake();
		OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(gameObject);
		MessageSystem.Register<CloudSaveResult>(message => WasLastCloudSaveSuccessfull = message.Success, this);
		MessageSystem.Register<IdentityInitDone>(message => saveGameHelper.LoadCloud(false, false), this);
		MessageSystem.Register<ReplyOverwriteSaveGame>(message => { if (message.Overwrite) saveGameHelper.LoadCloud(true, true); }, this);
		MessageSystem.Register<UnlockPower>(OnUnlockPower, this);

		saveGameHelper = new SaveGameHelper(this);
		saveGameHelper.LoadLocal();
		Debug.Log("SessionHandler: save game loaded, last played " + SaveGame.LastPlayedGameMode);
	}

	/// <summary>
	/// The shop found enough ripped eyes for the power: the save game keeps it unlocked.
	/// </summary>
	private void OnUnlockPower(UnlockPower message)
	{
		ItemLibrary library = ItemLibrary.Instance;
		if (message.Power == library.bombResource)
			SaveGame.BombsUnlocked = true;
		else if (message.Power == library.shieldResource)
			SaveGame.ShieldUnlocked = true;
		else if (message.Power == library.bezerkResource)
			SaveGame.BezerkUnlocked = true;
		MessageSystem.Send(new PowerUnlocked(message.Power));
	}

	private void Update()
	{
		if (gameSession != null)
		{
			gameSession.Update();
		}
		sprintSession.TimeInSprint += Time.deltaTime;
	}

	/// <summary>
	/// Listeners write what they keep into the save game on BeforeSave; with saveSession the run in
	/// progress is written too. offlineOnly skips the cloud.
	/// </summary>
	public void Save(bool offlineOnly = false, bool saveSession = false, bool blocking = false, Action callback = null)
	{
		MessageSystem.Send(new BeforeSave());
		if (saveSession)
		{
			GameSession.SaveToSavegame(SaveGame);
		}
		saveGameHelper.Save(offlineOnly, blocking);
		if (callback != null)
		{
			callback();
		}
	}

	public void ResetRun(SprintTier tier, int score)
	{
		GameSession.ResetRun(tier, score);
		sprintSession.Reset();
	}

	/// <summary>
	/// Drops the saved run and starts a fresh one from the tier.
	/// </summary>
	public void ResetSession(SprintTier tier)
	{
		GameSession.ResetSavedSession(SaveGame);
		ResetRun(tier, 0);
	}

	public void BeforePrePitstop()
	{
		SaveGame.TotalGoldEarned += sprintSession.CashIn();
	}

	/// <summary>
	/// The gold of the sprint is kept whatever is decided in limbo.
	/// </summary>
	public void BeforeReviveFlow()
	{
		SaveGame.TotalGoldEarned += sprintSession.CashIn();
	}

	/// <summary>
	/// Records the run's eyes against the highscore; OldHighscore keeps the one it had to beat.
	/// </summary>
	public void CashInLevelSession()
	{
		OldHighscore = SaveGame.Highscore;
		SaveGame.Highscore = Mathf.Max(SaveGame.Highscore, GameSession.RippedEyes);
	}

	/// <summary>
	/// Fills every empty vanity slot with the library's default item.
	/// </summary>
	public void CheckVanityDefaults()
	{
		VanityType[] types = { VanityType.Body, VanityType.Eye, VanityType.Tentacle, VanityType.Trail };
		for (int i = 0; i < types.Length; i++)
		{
			if (string.IsNullOrEmpty(SaveGame.activeVanityItems[types[i]]))
			{
				SaveGame.activeVanityItems[types[i]] = MonoRSCSingleton<ItemLibrary, ItemLibrary.Creator>.Instance.GetDefaultItem(types[i]).BrainCloudKey;
			}
		}
	}
}
