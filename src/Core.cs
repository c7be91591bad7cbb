using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ElvaRen.Framework;
using ElvaRen.Framework.Fabric;
using ElvaRen.Tentacles2Touch;
using Assets.Code.Tentacles2Touch.Advertising;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using static ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using static ElvaRen.Messages.Tentacles2Touch.SprintFlow;

/// <summary>
/// Creates the game's core components one step at a time, as the preloader and the level loading
/// flow pace it, and starts levels. The steps up to the Lemmy scene must be done before a level may
/// load; the rest load while the level does.
/// </summary>
public class Core : MonoSingleton<Core>
{
	public enum State
	{
		StartupFlow,
		InGameplay,
		InPitstop
	}

	public static class ConfigurationOverride
	{
		/// <summary>
		/// Set for exhibition builds.
		/// </summary>
		public static bool KioskMode;
	}

	public static State GlobalState { get; private set; }

	private static List<CoreComponentLoader> loaders;
	private static int preLevelLoaderCount;
	private static int nextLoader;
	private static bool loadAllComponents;

	public static bool coreComponentsCreated
	{
		get { return loaders != null && nextLoader == loaders.Count && loaders[nextLoader - 1].AllowLoadingNext; }
	}

	public static bool coreComponentsBeingCreated
	{
		get { return loaders != null && !coreComponentsCreated; }
	}

	public static int PreLevelLoadComponentsLeft
	{
		get { return loaders == null ? preLevelLoaderCount : Mathf.Max(0, preLevelLoaderCount - nextLoader); }
	}

	/// <summary>
	/// True once every pre-level step has been loaded, the callback of an async one included.
	/// </summary>
	public static bool AllowLevelLoad
	{
		get { return loaders != null && nextLoader >= preLevelLoaderCount && loaders[preLevelLoaderCount - 1].AllowLoadingNext; }
	}

	private static bool CanLoadNext
	{
		get { return loaders != null && nextLoader < loaders.Count && (nextLoader == 0 || loaders[nextLoader - 1].AllowLoadingNext); }
	}

	/// <summary>
	/// Builds the steps once. With loadAllNow (a level starting) every step loads as soon as the one
	/// before it allows, without waiting for LoadNextComponent.
	/// </summary>
	public static void CreateCoreComponents(bool loadAllNow)
	{
		if (loaders == null)
		{
			Create();
			loaders = new List<CoreComponentLoader>
			{
				new CoreComponentLoader(MonoSingleton<SessionHandler>.Create, "SessionHandler"),
				new CoreComponentLoader(() => new T2Telemetry(), "T2Telemetry"),
				new CoreComponentLoader(ConnectionStatusWidget.Init, "ConnectionStatusWidget"),
				new CoreComponentLoader(DataSyncer.LoadAllSyncers, "DataSyncer"),
				new CoreComponentLoader(AssetBank.Create, "AssetBank"),
				new CoreComponentLoader(PerformanceMetrics.Create, "PerformanceMetrics"),
				new CoreComponentLoader(MonoSingleton<AppFocusHandler>.Create, "AppFocusHandler"),
				new CoreComponentLoader(MonoSingleton<ServerTime>.Create, "ServerTime"),
				new CoreComponentLoader(MonoSingleton<LevelLoadingFlow>.Create, "LevelLoadingFlow"),
				new CoreComponentLoader(FacebookHelper.CreateAsync, "FacebookHelper"),
				new CoreComponentLoader(MonoSingleton<GooglePlayHelper>.Create, "GooglePlayHelper"),
				new CoreComponentLoader(MonoSingleton<IdentityHandler>.Create, "IdentityHandler"),
			};
			preLevelLoaderCount = loaders.Count;
			loaders.Add(new CoreComponentLoader(LoadLemmySceneAsync, "Lemmy"));
			loaders.Add(new CoreComponentLoader(PoolManager.LoadPoolsAsync, "PoolManager"));
			// The audio manager scene calls back only when it holds a manager that has not started yet.
			loaders.Add(new CoreComponentLoader(FabricSceneTools.LoadFabricSceneAsync, "AudioManager", false));
			loaders.Add(new CoreComponentLoader(MonoRSCSingleton<UpgradeHandler, UpgradeHandler.Creator>.Create, "UpgradeHandler"));
			loaders.Add(new CoreComponentLoader(MonoRSCSingleton<AchievementsHandler, AchievementsHandler.Creator>.Create, "AchievementsHandler"));
			loaders.Add(new CoreComponentLoader(MonoSingleton<CrossPlatformPromotionHandler>.Create, "CrossPlatformPromotionHandler"));
			loaders.Add(new CoreComponentLoader(MonoSingleton<InAppPurchaseHandler>.Create, "InAppPurchaseHandler"));
			loaders.Add(new CoreComponentLoader(MonoSingleton<DebugCommentSystem>.Create, "DebugCommentSystem"));
			loaders.Add(new CoreComponentLoader(MonoSingleton<DebugProfileMenu>.Create, "DebugProfileMenu"));
		}
		loadAllComponents |= loadAllNow;
		if (loadAllComponents)
		{
			while (CanLoadNext)
			{
				LoadNextComponent();
			}
		}
	}

	/// <summary>
	/// Loads the next step if the one before it allows; does nothing when there is none.
	/// </summary>
	public static void LoadNextComponent()
	{
		if (!CanLoadNext)
		{
			return;
		}
		CoreComponentLoader loader = loaders[nextLoader++];
		Debug.Log("Core: loading " + loader + " (" + nextLoader + "/" + loaders.Count + ")");
		loader.LoadComponent();
	}

	public static float GetComponentsLoadedFraction()
	{
		if (loaders == null)
		{
			return 0f;
		}
		int loaded = nextLoader;
		if (loaded > 0 && !loaders[loaded - 1].AllowLoadingNext)
		{
			loaded--;
		}
		return loaded / (float)loaders.Count;
	}

	public static void LoadLevel(SceneAsset level)
	{
		Debug.Log("Core: loading level " + level.SceneName);
		GlobalState = State.StartupFlow;
		MonoSingleton<LevelLoadingFlow>.Instance.StartLoadLevelFlow(level, false);
	}

	/// <summary>
	/// Starts the sprint again from the given tier, with a fresh run.
	/// </summary>
	public static void RestartLevel(SprintTier tier)
	{
		if (tier.TierIndex >= 0)
		{
			MonoSingleton<SessionHandler>.Instance.SaveGame.ActiveTier = tier.TierIndex;
		}
		MonoSingleton<SessionHandler>.Instance.ResetSession(tier);
		// A layer of the campaign chosen in endless mode is played in the campaign's level.
		if (!tier.IsEndless && MonoSingleton<SessionHandler>.Instance.GameMode == GameMode.EndlessRunner)
		{
			MessageSystem.Send(new SwitchGameMode(GameMode.Campaign));
			return;
		}
		RestartSprint(tier);
	}

	/// <summary>
	/// Starts the sprint again from the run of the save game that was just loaded.
	/// </summary>
	public static void RestartWithNewSavegame()
	{
		RestartSprint(SprintTier.CurrentTier);
	}

	private static void RestartSprint(SprintTier tier)
	{
		GlobalState = State.StartupFlow;
		MessageSystem.Send(new ResetSprintFlow(tier));
		// The endless flow starts its run on the reset; the campaign flow waits to be told.
		if (MonoSingleton<SessionHandler>.Instance.GameMode == GameMode.Campaign)
		{
			MessageSystem.Send(new StartSprintFlow());
		}
		MessageSystem.Send(new ResetSprintFlowDone());
	}

	private static IEnumerator LoadLemmySceneAsync(Action callback)
	{
		AsyncOperation operation = Application.LoadLevelAdditiveAsync(LevelDatabase.Instance.lemmyAsset.SceneName);
		while (!operation.isDone)
		{
			yield return null;
		}
		callback();
	}

	protected override void Awake()
	{
		base.Awake();
		OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(gameObject);
		MessageSystem.Register<EnterPitStop>(message => GlobalState = State.InPitstop, this);
		MessageSystem.Register<ExitPitStop>(message => GlobalState = State.InGameplay, this);
		// The intro's pit stop is passed straight through into the tutorial's gameplay.
		MessageSystem.Register<ExitFirstPitStop>(message => GlobalState = State.InGameplay, this);
		MessageSystem.Register<SwitchGameMode>(OnSwitchGameMode, this);
	}

	private void Update()
	{
		if (loadAllComponents)
		{
			while (CanLoadNext)
			{
				LoadNextComponent();
			}
		}
	}

	/// <summary>
	/// The other mode lives in its own level: the choice is saved, then that level is loaded.
	/// </summary>
	private void OnSwitchGameMode(SwitchGameMode message)
	{
		SessionHandler.Instance.GameMode = message.GameMode;
		SessionHandler.Instance.Save();
		LoadLevel(message.GameMode == GameMode.EndlessRunner ? LevelDatabase.Instance.endlessAsset : LevelDatabase.Instance.campaignAsset);
	}
}
