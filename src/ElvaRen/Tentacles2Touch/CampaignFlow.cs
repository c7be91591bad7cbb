/*
 * Drives a campaign run from level preload to the loop between pitstops. On preload it loads four
 * pitstop sections asynchronously, and once all four plus identity init are ready it starts a run:
 * either the tutorial sprint with the intro cutscene, or the first real sprint restored from the
 * save. Readiness is tracked by flags and null checks that each callback re-tests, so the
 * callbacks may arrive in any order. Between sprints, opening the pitstop menu builds the next
 * sprint toward the other of pitstops A and B, unloads sections and hands loading to
 * LevelSectionSequencer. Coordination runs through MessageSystem handlers registered in Start and
 * through one-shot handlers that unregister themselves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElvaRen.Framework;
using ElvaRen.LevelSections;
using static ElvaRen.Messages.Tentacles2Touch.Analytics;
using static ElvaRen.Messages.Tentacles2Touch.CameraMessages;
using static ElvaRen.Messages.Tentacles2Touch.CutsceneMessages;
using static ElvaRen.Messages.Tentacles2Touch.DebugMessages;
using static ElvaRen.Messages.Tentacles2Touch.IdentityMessages;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using static ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using static ElvaRen.Messages.Tentacles2Touch.SprintFlow;
using static ElvaRen.Messages.Tentacles2Touch.UIMessages;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

namespace ElvaRen.Tentacles2Touch
{
	public class CampaignFlow : GameFlow
	{
		private LevelSection startRunSection;

		private LevelSection introSection;

		private LevelSection pitStopSectionA;

		private LevelSection pitStopSectionB;

		private PitStop introPitstop;

		private PitStop startRunPitstop;

		private PitStop pitstopA;

		private PitStop pitstopB;

		/// <summary>
		/// Pitstop whose connected section seeds the next sprint when the pitstop menu opens. It
		/// starts as startRunPitstop or pitstopA depending on the run type, and CreateNextSprint
		/// flips it between pitstopA and pitstopB.
		/// </summary>
		private PitStop currentPitstop;

		/// <summary>
		/// Taken from the EnterPitStop message so ExitPitStopCallback can call ExitPitstop on the
		/// same pitstop later.
		/// </summary>
		private PitStop enteredPitstop;

		private CheckPoint startRunCheckpoint;

		private CheckPoint introCheckpoint;

		/// <summary>
		/// When true, entering a pitstop deactivates every loaded section whose ID is not in
		/// pitstopIDs.
		/// </summary>
		public static bool DoDeactivateSectionsOnEnterPiterstop = true;

		public SprintData tutorialSprint;

		public SprintData startSprint;
		
		public static CampaignFlow Instance { get; set; }

		private bool cutsceneLoaded;

		private bool tutorialSectionsLoaded;

		private AnimatedCutsceneController introCutscene;

		private bool startRunSectionLoaded;

		/// <summary>
		/// True only while an instance exists and the current sprint is the tutorialSprint asset,
		/// compared with ==.
		/// </summary>
		public static bool IsInTutorial => Instance != null && currentSprint == Instance.tutorialSprint;

		/// <summary>
		/// Together with loadingSprint, this lets a late CloudLoadDone retry the intro check only
		/// while a tutorial load is still pending.
		/// </summary>
		private bool isLoadingTutorial;

		/// <summary>
		/// Set by StartTheRun and cleared once the intro plays, the real sprint is chosen, or the
		/// start run triggers without waiting.
		/// </summary>
		private bool loadingSprint;

		public DeathToRestartFlow deathToRestartSequence;
		
		public int defaultStartLemmySeconds = 30;
		private readonly List<string> pitstopIDs = new List<string>();

		private void Start()
		{
			// SkipToNextPitstop is registered against gameObject, not this. When the game did not
			// start through the preloader, a looping transition covers loading and comes down on
			// the first SprintIsReady.
			SessionHandler.Instance.GameMode = GameMode.Campaign;
			MessageSystem.Register<LevelPreloadDone>(LevelPreloadDone, this);
			MessageSystem.Register<LemmyInLimbo>(LemmyInLimbo, this);
			MessageSystem.Register<LemmyDamage>(LemmyDamaged, this);
			MessageSystem.Register<OnPitStopMenuFullyOpened>(OnPitStopMenuFullyOpened, this);
			MessageSystem.Register<EnterPitStop>(OnEnterPitStop, this);
			MessageSystem.Register<ExitPitStop>(OnExitPitStop, this);
			MessageSystem.Register<StartPitStopApproach>(OnStartPitStopApproach, this);
			MessageSystem.Register<ResetSprintFlow>(OnRestartSprintFlow, this);
			MessageSystem.Register<StartSprintFlow>(OnStartSprintFlow, this);
			MessageSystem.Register<SwitchGameMode>(OnSwitchGameMode, this);
			MessageSystem.Register<CloudLoadDone>(OnCloudSaveLoadDone, this);
			MessageSystem.Register<BeforeSave>(OnBeforeSave, this);
			MessageSystem.Register<SkipToNextPitstop>(MoveLemmyToCurrentPitstopStartNode, gameObject);
			if (!Preloader.gameStartedThroughPreloader)
			{
				TransitionManagerGlobal.StartTransitionToLoopingMid();
				MessageSystem.Register<SprintIsReady>(RemoveTransitionOnSprintReady, gameObject);
			}
		}

		public void OnBeforeSave(BeforeSave message)
		{
			// Stores the remaining sprint duration so CreateFirstActualSprint can restore it as
			// totalDuration; -1 means no sprint existed at save time.
			if (currentSprint != null)
				SessionHandler.GameSession.SprintStartDuration = currentSprint.totalDuration;
			else
				SessionHandler.GameSession.SprintStartDuration = -1;
		}
		private void LemmyDamaged(LemmyDamage message)
		{
			// Expects a current sprint. Each damage removes the tier's PerDeathAddedDifficulty,
			// clamped at 0: with 12 left and a cost of 5 the value goes 7, 2, then 0 rather than
			// -3.
			currentSprint.totalDuration -= SprintTier.CurrentTier.PerDeathAddedDifficulty;
			currentSprint.totalDuration = Math.Max(currentSprint.totalDuration, 0);
		}
		private void OnSwitchGameMode(SwitchGameMode obj)
		{
			// Destroying the object triggers OnDestroy, which clears Instance and removes the
			// handlers.
			Destroy(gameObject);
		}

		/// <summary>
		/// True after preload, so the first start waits for TransitionOut. A ResetSprintFlow clears
		/// it, so a restart triggers the first pitstop immediately.
		/// </summary>
		private bool waitForExitTransition = true;


		void Awake()
		{
			// Set in Awake so Instance is available before any Start runs.
			Instance = this;
		}

		void OnDestroy()
		{
			Instance = null;
			MessageSystem.UnRegister<LevelPreloadDone>(LevelPreloadDone);
			MessageSystem.UnRegister<LemmyInLimbo>(LemmyInLimbo);
			MessageSystem.UnRegister<LemmyDamage>(LemmyDamaged);
			MessageSystem.UnRegister<OnPitStopMenuFullyOpened>(OnPitStopMenuFullyOpened);
			MessageSystem.UnRegister<EnterPitStop>(OnEnterPitStop);
			MessageSystem.UnRegister<ExitPitStop>(OnExitPitStop);
			MessageSystem.UnRegister<StartPitStopApproach>(OnStartPitStopApproach);
			MessageSystem.UnRegister<ResetSprintFlow>(OnRestartSprintFlow);
			MessageSystem.UnRegister<StartSprintFlow>(OnStartSprintFlow);
			MessageSystem.UnRegister<SwitchGameMode>(OnSwitchGameMode);
			MessageSystem.UnRegister<SkipToNextPitstop>(MoveLemmyToCurrentPitstopStartNode);
		}



		private void RemoveTransitionOnSprintReady(SprintIsReady message)
		{
			// One-shot handler: it unregisters first, so only the first SprintIsReady takes the
			// transition down.
			MessageSystem.UnRegister<SprintIsReady>(RemoveTransitionOnSprintReady);
			TransitionManagerGlobal.ExitTransitionFromLoopingMid();
		}

		private void LemmyInLimbo(LemmyInLimbo message)
		{
			MessageSystem.Send<StartFinishLevelSequence>();
		}

		/// <summary>
		/// All four pitstop IDs are recorded first because later deactivation and unloading use
		/// them as the pitstop set. Each load callback stores its section and re-runs
		/// PistopsAndIdentityLoadedCheck.
		/// </summary>
		private void LevelPreloadDone(LevelPreloadDone message)
		{
			pitstopIDs.Add(LevelSectionDatabase.Instance.introPitstop.sectionID);
			pitstopIDs.Add(LevelSectionDatabase.Instance.startRunPitstop.sectionID);
			pitstopIDs.Add(LevelSectionDatabase.Instance.pitStopA.sectionID);
			pitstopIDs.Add(LevelSectionDatabase.Instance.pitStopB.sectionID);
			LevelSectionsLoader.Instance.LoadSectionIntoSceneAsync(LevelSectionDatabase.Instance.startRunPitstop, StartRunPitstopLoaded);
			LevelSectionsLoader.Instance.LoadSectionIntoSceneAsync(LevelSectionDatabase.Instance.introPitstop, IntroPitstopLoaded);
			LevelSectionsLoader.Instance.LoadSectionIntoSceneAsync(LevelSectionDatabase.Instance.pitStopA, PitStopALoaded);
			LevelSectionsLoader.Instance.LoadSectionIntoSceneAsync(LevelSectionDatabase.Instance.pitStopB, PitStopBLoaded);
			MessageSystem.Register<IdentityInitDone>(IdentityInitDone, this);
			// The camera stays disabled until TriggerFirstPitstop or StartTutorialGameplay sends
			// EnableCamera.
			MessageSystem.Send<DisableCamera>();
			waitForExitTransition = true;
		}

		private void IdentityInitDone(IdentityInitDone message)
		{
			MessageSystem.UnRegister<IdentityInitDone>(IdentityInitDone);
			// Identity init may finish before or after the sections, so it re-runs the same
			// combined check.
			PistopsAndIdentityLoadedCheck();
		}

		private void StartRunPitstopLoaded(LevelSection section)
		{
			startRunSection = section;
			// Each loaded section is activated, and its CheckPoint and PitStop children are cached
			// for spawning Lemmy and entering pitstops.
			startRunSection.gameObject.SetActive(true);
			startRunCheckpoint = startRunSection.GetComponentInChildren<CheckPoint>();
			startRunPitstop = startRunSection.gameObject.GetComponentInChildren<PitStop>();
			PistopsAndIdentityLoadedCheck();
		}

		private void IntroPitstopLoaded(LevelSection section)
		{
			introSection = section;
			introSection.gameObject.SetActive(true);
			introCheckpoint = introSection.GetComponentInChildren<CheckPoint>();
			introPitstop = introSection.gameObject.GetComponentInChildren<PitStop>();
			PistopsAndIdentityLoadedCheck();
		}

		private void PitStopALoaded(LevelSection section)
		{
			pitStopSectionA = section;
			pitStopSectionA.gameObject.SetActive(true);
			pitstopA = pitStopSectionA.gameObject.GetComponentInChildren<PitStop>();
			PistopsAndIdentityLoadedCheck();
		}

		private void PitStopBLoaded(LevelSection section)
		{
			pitStopSectionB = section;
			pitStopSectionB.gameObject.SetActive(true);
			pitstopB = pitStopSectionB.gameObject.GetComponentInChildren<PitStop>();
			PistopsAndIdentityLoadedCheck();
		}

		private void PistopsAndIdentityLoadedCheck()
		{
			// Only the last of the five arrivals passes this test and starts the run, without
			// resetting temporary items.
			if (pitStopSectionB != null && pitStopSectionA != null && introSection != null && startRunSection != null && IdentityHandler.IsInitDone)
			{
				StartTheRun(false);
			}
		}

		private void OnRestartSprintFlow(ResetSprintFlow message)
		{
			// Makes the next PlayStartRunFlowCheck start the restart sequence at once instead of
			// waiting for TransitionOut.
			waitForExitTransition = false;
		}

		private void OnStartSprintFlow(StartSprintFlow obj)
		{
			// An explicit sprint-flow start resets temporary item effects; the start after preload
			// does not.
			StartTheRun(true);
		}
		private void StartTheRun(bool shouldResetBuff)
		{
			// Clears the previous sprint and the pitstop exit count, so the new run starts from
			// zero.
			currentSprint = null;
			PitstopExitCounter = 0;
			UIController.Instance.CloseAllPanels();

			if(shouldResetBuff)
				ItemEffectManager.Instance.ResetTemporaryItem();
			
			loadingSprint = true;

			// The tutorial runs if the player has never entered a pitstop or an intro is forced on
			// restart.
			if (!SessionHandler.Instance.SaveGame.HasBeenInPitstop || SessionHandler.Instance.ForceIntroOnRestart)
			{
				isLoadingTutorial = true;
				CreateTutorialSprint();
			} else
			{
				isLoadingTutorial = false;
				CreateFirstActualSprint();
			}
			
			MessageSystem.Send(new BeginRun(SprintTier.CurrentTier.TierNumber));
		}

		private void OnExitPitStop(ExitPitStop message)
		{
			PitstopExitCounter++;
			// Each exit increments PitstopExitCounter before LevelSectionSequencer finalizes the
			// sprint setup.
			LevelSectionSequencer.FinalizeSprintSetup();
		}

		private void OnStartPitStopApproach(StartPitStopApproach message)
		{
			MessageSystem.Send(new ReachedPitstopNumber(currentSprint.EndPitstopNumber));
		}

		private void OnEnterPitStop(EnterPitStop message)
		{
			enteredPitstop = message.PitStop;
			
			// On the first entry the tutorial's start step is closed, and HasBeenInPitstop is
			// saved immediately, so the next StartTheRun skips the tutorial.
			if (!SessionHandler.Instance.SaveGame.HasBeenInPitstop)
			{
				MessageSystem.Send(new TutorialStepEnd(0, "Start"));
				SessionHandler.Instance.SaveGame.HasBeenInPitstop = true;
				SessionHandler.Instance.Save(true, true, false);
			}
			if (DoDeactivateSectionsOnEnterPiterstop) {
				LevelSectionsLoader.Instance.DeactivateAllSectionsExcept(pitstopIDs);	
			}
			
			// The cash-in flow calls ExitPitStopCallback when it finishes.
			PitStopFlow.StartCashInToPitStopFlow(ExitPitStopCallback);
		}
		

		private void ExitPitStopCallback()
		{
			// The session is written into the savegame and saved before the pitstop is left.
			SessionHandler.GameSession.SaveToSavegame(SessionHandler.Instance.SaveGame);
			SessionHandler.Instance.Save(false, true, false);
			enteredPitstop.ExitPitstop();
		}
		
		private void OnPitStopMenuFullyOpened(OnPitStopMenuFullyOpened message)
		{
			// The indicator stays up until SectionSetupDone hides it after the sequencer finishes.
			MessageSystem.Send<ShowLoadingIndicator>();
			CreateNextSprint(currentPitstop.connectedSection, SprintLoadedInPitstop);
		}

		/// <summary>
		/// Same work as OnPitStopMenuFullyOpened, but it waits 0.1 seconds of scaled time after
		/// showing the indicator.
		/// </summary>
		private IEnumerator CoCreateNextSprint()
		{
			MessageSystem.Send<ShowLoadingIndicator>();
			yield return new WaitForSeconds(0.1f);
			CreateNextSprint(currentPitstop.connectedSection, SprintLoadedInPitstop);
		}

		private void SprintLoadedInPitstop()
		{
			MessageSystem.Send<SprintLoadingInPitstopDone>();
		}

		/// <summary>
		/// These m_ fields carry CreateNextSprint's arguments across the asynchronous unload into
		/// SectionsUnloaded.
		/// </summary>
		private LevelSection m_currentPitstopSection;
		private LevelSection m_otherPitstopSection;
		private Action m_sprintLoadedCallback;
		private bool m_suspendFinalize;
		private void CreateNextSprint(LevelSection currentPitstopSection, Action sprintLoadedCallback, bool suspendFinalize = false)
		{
			// The destination is the opposite pitstop section. Current A gives B; any other
			// section gives A. currentPitstop flips the same way: pitstopA becomes pitstopB, and
			// anything else, including startRunPitstop, becomes pitstopA.
			m_otherPitstopSection = (pitStopSectionA == currentPitstopSection) ? pitStopSectionB : pitStopSectionA;
			currentPitstop = (currentPitstop == pitstopA) ? pitstopB : pitstopA;
			
			// Only the destination pitstop at the end of the new sprint has entering enabled.
			if (m_otherPitstopSection == pitStopSectionB)
			{
				pitstopA.doEnterPitstop = false;
				pitstopB.doEnterPitstop = true;
			}
			else
			{
				pitstopB.doEnterPitstop = false;
				pitstopA.doEnterPitstop = true;
			}


			m_currentPitstopSection = currentPitstopSection;
			m_sprintLoadedCallback = sprintLoadedCallback;
			m_suspendFinalize = suspendFinalize;

			// Kiosk mode lengthens the minimum duration between pitstops by 25: a tier minimum of
			// 60 becomes 85.
			if (Core.ConfigurationOverride.KioskMode)
			{
				currentSprint = SprintRandomizer.CreateSceneSectionsORRandomLibrarySprint(currentSprint, SprintTier.CurrentTier.MinimumDurationBetweenPitstops+25, currentPitstopSection.databaseReference, m_otherPitstopSection.databaseReference);
			}
			else
			{
				currentSprint = SprintRandomizer.CreateSceneSectionsORRandomLibrarySprint(currentSprint, SprintTier.CurrentTier.MinimumDurationBetweenPitstops, currentPitstopSection.databaseReference, m_otherPitstopSection.databaseReference);
			}
			// Loading of the new sprint continues only after the unload callback fires.
			LevelSectionsLoader.Instance.UnloadCollectionOfSections(LevelSectionsLoader.Instance.GetSectionIDsInScene(pitstopIDs), SectionsUnloaded);

		}

		private void SectionsUnloaded()
		{
			// The current pitstop section's transform is given to the sequencer, and setup
			// completion is routed to SectionSetupDone.
			LevelSectionSequencer.LoadAndSetupSections(m_currentPitstopSection, m_otherPitstopSection, m_currentPitstopSection.transform, currentSprint, m_sprintLoadedCallback, SectionSetupDone, m_suspendFinalize);
		}

		private void SectionSetupDone()
		{
			MessageSystem.Send<HideLoadingIndicator>();
		}

		private void TriggerFirstPitstop()
		{
			// Opens the first real pitstop. Lemmy spawns at the start run checkpoint and the
			// render settings snap over a duration of 0, before the camera is enabled.
			PlayMakerFSM.BroadcastEvent("OpenPauseButton");
			startRunPitstop.doEnterPitstop = true;
			startRunPitstop.IsOpeningPitstop = true;
			pitstopA.doEnterPitstop = true;
			startRunSection.EnterSection();
			
			MessageSystem.Send(new SpawnLemmyImmediate(startRunCheckpoint));
			startRunPitstop.EnterPitStop();
			RenderSettingsHandler.LerpToSettings(startRunPitstop.enterSectionRenderSettings, 0f);
			MessageSystem.Send<SprintIsReady>();
			MessageSystem.Send<EnableCamera>();
		}

		/// <summary>
		/// Creates the intro tutorial sequence sprint
		/// </summary>
		private void CreateTutorialSprint()
		{
			currentPitstop = pitstopA;
			pitstopA.doEnterPitstop = true;
			currentSprint = tutorialSprint;
			// Resets the run for the current tier, with 0 in the slot where
			// CreateFirstActualSprint passes RippedEyes.
			SessionHandler.Instance.ResetRun(SprintTier.CurrentTier, 0);
			tutorialSectionsLoaded = false;
			// The tutorial sections load in parallel with the cutscene, and PlayIntroFlowCheck
			// needs both.
			LevelSectionSequencer.LoadAndSetupSections(introSection, pitstopA.connectedSection, null, tutorialSprint, null, TutorialSectionsSetupDone);
			// The cutscene scene is loaded additively only when no instance is kept. A kept
			// instance is reused by calling the handler directly.
			if (introCutscene == null)
			{
				MessageSystem.Register<Loaded>(IntroCutsceneLoaded, gameObject);
				Application.LoadLevelAdditiveAsync("IntroCutscene");
			} else
			{
				IntroCutsceneLoaded(new Loaded(introCutscene));
			}
		}

		private void IntroCutsceneLoaded(Loaded message)
		{
			// Loaded messages from other cutscenes are ignored, and the handler stays registered
			// until the intro arrives.
			if (message.cutscene.name != "IntroCutscene") return;
			MessageSystem.UnRegister<Loaded>(IntroCutsceneLoaded);
			introCutscene = message.cutscene;
			cutsceneLoaded = true;
			PlayIntroFlowCheck();
		}

		private void TutorialSectionsSetupDone()
		{
			RenderSettingsHandler.LerpToSettings(introPitstop.enterSectionRenderSettings, 0f);
			tutorialSectionsLoaded = true;
			PlayIntroFlowCheck();
		}

		private void OnCloudSaveLoadDone(CloudLoadDone message)
		{
			// Cloud load can be the last of the three conditions, so it also re-runs the intro
			// check while a tutorial load is pending.
			if (isLoadingTutorial && loadingSprint)
			{
				PlayIntroFlowCheck();
			}
		}

		/// <summary>
		/// Plays the tutorial intro if everything is ready to go
		/// </summary>
		private void PlayIntroFlowCheck()
		{
			// Runs only when the sections, the cutscene and the initial cloud load are all done.
			if (tutorialSectionsLoaded && cutsceneLoaded && SaveGameHelper.InitialCloudLoadDone)
			{
				loadingSprint = false;
				// The cloud save can reveal that the player has already been in a pitstop. In that
				// case the cutscene is discarded and the first real sprint is built instead.
				if (SessionHandler.Instance.SaveGame.HasBeenInPitstop && !SessionHandler.Instance.ForceIntroOnRestart)
				{
					GameObject.Destroy(introCutscene.gameObject);
					cutsceneLoaded = false;
					CreateFirstActualSprint();
				} else
				{
					// Gameplay starts when time resumes, and the cutscene is cleaned up separately
					// when it ends.
					MessageSystem.Register<Ended>(IntroCutsceneDone, gameObject);
					MessageSystem.Register<TimeResumed>(IntroCutsceneResumeTime, gameObject);
					introCutscene.PlayCutsceneLoadingTransitionOut();
					MessageSystem.Send<SprintIsReady>();
					MessageSystem.Send(new TutorialStepStart(0, "Start"));	
				}
				// The force flag is consumed once the check passes, whichever branch ran.
				SessionHandler.Instance.ForceIntroOnRestart = false;
				
			}
		}
		
		
		private void IntroCutsceneResumeTime(TimeResumed message)
		{
			MessageSystem.UnRegister<TimeResumed>(IntroCutsceneResumeTime);
			StartTutorialGameplay();
		}

		private void IntroCutsceneDone(Ended message)
		{
			MessageSystem.UnRegister<Ended>(IntroCutsceneDone);
			introCutscene.gameObject.SetActive(false);
			MessageSystem.Send<IntroSequenceDone>();
			PlayMakerFSM.BroadcastEvent("IntroDone");
			GameObject.Destroy(introCutscene.gameObject);
			introCutscene = null;
			cutsceneLoaded = false;
		}
		
		/// <summary>
		/// Starts the tutorial gameplay
		/// </summary>
		private void StartTutorialGameplay()
		{
			// During the tutorial both pitstops can be entered.
			pitstopA.doEnterPitstop = true;
			pitstopB.doEnterPitstop = true;
			
			MessageSystem.Send<SprintIsReady>();
			MessageSystem.Send<EnableCamera>();
			MessageSystem.Send(new SpawnLemmyImmediate(introCheckpoint));
			introPitstop.EnterPitStop();
		}

		private void CreateFirstActualSprint()
		{
			currentPitstop = startRunPitstop;
			currentSprint = SprintData.CreateStartSprint();
			// Restores the session from the savegame. ResetRun is skipped when no tier is set.
			SessionHandler.GameSession.LoadSavegame(SessionHandler.Instance.SaveGame);
			if (SprintTier.CurrentTier != null)
				SessionHandler.Instance.ResetRun(SprintTier.CurrentTier, SessionHandler.GameSession.RippedEyes);
			// Uses the duration saved by OnBeforeSave, which can be -1.
			currentSprint.totalDuration = SessionHandler.GameSession.SprintStartDuration;
			startRunSectionLoaded = false;
			LevelSectionSequencer.LoadAndSetupSections(startRunSection, null, null, currentSprint, null, StartRunSectionsSetupDone);
			// If setup has already completed synchronously, the flag was already consumed and this
			// call does nothing.
			PlayStartRunFlowCheck();
		}

		public void MoveLemmyToCurrentPitstopStartNode(SkipToNextPitstop message)
		{
			// Moves Lemmy to the start node of the current pitstop's connected section.
			Lemmy.Instance.MoveTo(currentPitstop.connectedSection.startNode.transform);
		}
		
		private void StartRunSectionsSetupDone()
		{
			startRunSectionLoaded = true;
			PlayStartRunFlowCheck();
		}

		private void PlayStartRunFlowCheck()
		{
			if (startRunSectionLoaded)
			{
				// Resetting the flag makes the body run once per load, even if the check is called
				// twice.
				startRunSectionLoaded = false;
				if (waitForExitTransition)
				{
					// IsRegistered guards against registering the TransitionOut handler twice.
					if(!MessageSystem.IsRegistered<TransitionOut>(StartRunCutsceneResumeTime))
						MessageSystem.Register<TransitionOut>(StartRunCutsceneResumeTime, gameObject);
				} else
				{
					loadingSprint = false;
					deathToRestartSequence.StartRestartSequence();
					TriggerFirstPitstop();
				}
				// Sent in both branches, so RemoveTransitionOnSprintReady can take down a looping
				// transition.
				MessageSystem.Send<SprintIsReady>();
				
			}
		}
		
		private void StartRunCutsceneResumeTime(TransitionOut message)
		{
			// One-shot handler: it unregisters itself, then runs the same restart sequence and
			// first pitstop as the branch that does not wait.
			MessageSystem.UnRegister<TransitionOut>(StartRunCutsceneResumeTime);
			deathToRestartSequence.StartRestartSequence();
			TriggerFirstPitstop();
		}
		
		
	}
}
