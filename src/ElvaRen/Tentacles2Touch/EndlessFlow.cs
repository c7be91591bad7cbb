/*
 * Drives the endless-runner loop. It loads the start-run pitstop and two alternating pitstops, and
 * starts a run once all three sections and identity are ready. Between pitstops it builds each
 * next sprint from the current pitstop toward the other one. Loads, unloads and section setup all
 * finish through callbacks, so choices made earlier are kept in fields until the matching callback
 * runs. A run start waits for TransitionOut, or goes straight on after a restart. It then plays
 * DeathToRestartFlow's falling-asleep cutscene and enters the first pitstop. Deaths are forwarded
 * to DeathToRestartFlow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.CameraMessages;
using static ElvaRen.Messages.Tentacles2Touch.IdentityMessages;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using static ElvaRen.Messages.Tentacles2Touch.SprintFlow;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using static ElvaRen.Messages.Tentacles2Touch.UIMessages;
using static ElvaRen.Messages.Tentacles2Touch.DebugMessages;
using static ElvaRen.Messages.Tentacles2Touch.Analytics;
using ElvaRen.LevelSections;

namespace ElvaRen.Tentacles2Touch
{
public class EndlessFlow : GameFlow
{
    private LevelSection startRunSection;
    private LevelSection pitStopSectionA;
    private LevelSection pitStopSectionB;
    private PitStop startRunPitstop;
    private PitStop pitstopA;
    private PitStop pitstopB;
    private PitStop currentPitstop;
    private PitStop enteredPitstop;
    private CheckPoint startRunCheckpoint;
    public SprintData startSprint;
    /// <summary>
    /// Set by the start-section setup callback and cleared by PlayStartRunFlowCheck, so the
    /// start-run flow fires once per run.
    /// </summary>
    private bool startRunSectionLoaded;
    /// <summary>
    /// False until the run's first pitstop is exited. It decides whether entering a pitstop cashes
    /// in and shows the leaderboard, or runs the first cash-in flow.
    /// </summary>
    private bool hasBeenInFirstPitstop;
    public DeathToRestartFlow deathToRestartSequence;

    /// <summary>
    /// This field and the three below hold the arguments of CreateNextSprint for SectionsUnloaded,
    /// which runs after the asynchronous unload and receives no parameters.
    /// </summary>
    private LevelSection m_currentPitstopSection;
    private Action m_sprintLoadedCallback;
    private bool m_suspendFinalize;
    private LevelSection m_otherPitstopSection;

    /// <summary>
    /// Sprint length handed to the randomizer; it grows after each sprint and is reset to the
    /// tweakable minimum by TriggerFirstPitstop.
    /// </summary>
    int currentDuration = 50;

    public int defaultStartLemmySeconds = 30;

    /// <summary>
    /// IDs of the three pitstop sections, excluded when sections are deactivated or unloaded so the
    /// pitstops stay in the scene.
    /// </summary>
    private readonly List<string> pitstopIDs = new List<string>();

    /// <summary>
    /// When true, the start cutscene waits for TransitionOut. A ResetSprintFlow restart clears it,
    /// and LevelPreloadDone sets it again.
    /// </summary>
    private bool waitForExitTransition = true;

    public static bool DoDeactivateSectionsOnEnterPiterstop = true;

    #region StartSprint

    void Start()
    {
        // With this mode DeathToRestartFlow treats deaths as non-story and takes its
        // wait-then-wake path.
        SessionHandler.Instance.GameMode = GameMode.EndlessRunner;
		
		MessageSystem.Register<LevelPreloadDone>(LevelPreloadDone, gameObject);
		MessageSystem.Register<LemmyInLimbo>(LemmyInLimbo, gameObject);
		MessageSystem.Register<OnPitStopMenuFullyOpened>(OnPitStopMenuFullyOpened, gameObject);	
		MessageSystem.Register<EnterPitStop>(OnEnterPitStop, gameObject);
		MessageSystem.Register<ExitPitStop>(OnExitPitStop, gameObject);
		MessageSystem.Register<StartPitStopApproach>(OnStartPitStopApproach, gameObject);
		MessageSystem.Register<ResetSprintFlow>(OnRestartSprintFlow, gameObject);
		MessageSystem.Register<SkipToNextPitstop>(MoveLemmyToCurrentPitstopStartNode, gameObject);

        if (!Preloader.gameStartedThroughPreloader)
        {
            // make sure the next pitstop is shown during the transition in
            TransitionManagerGlobal.StartTransitionToLoopingMid(null, null);
            // SprintIsReady is sent more than once per run start, so the handler removes itself on
            // the first one.
            MessageSystem.Register<SprintIsReady>(RemoveTransitionOnSprintReady, gameObject);
        }
    }

    void OnDestroy()
    {
        MessageSystem.UnRegister<LevelPreloadDone>(LevelPreloadDone);
		MessageSystem.UnRegister<LemmyInLimbo>(LemmyInLimbo);
		MessageSystem.UnRegister<OnPitStopMenuFullyOpened>(OnPitStopMenuFullyOpened);	
		MessageSystem.UnRegister<EnterPitStop>(OnEnterPitStop);
		MessageSystem.UnRegister<ExitPitStop>(OnExitPitStop);
		MessageSystem.UnRegister<StartPitStopApproach>(OnStartPitStopApproach);
        MessageSystem.UnRegister<ResetSprintFlow>(OnRestartSprintFlow);
		MessageSystem.UnRegister<SkipToNextPitstop>(MoveLemmyToCurrentPitstopStartNode);
    }
    #endregion
	
    private void RemoveTransitionOnSprintReady(SprintIsReady message)
    {
        MessageSystem.UnRegister<SprintIsReady>(RemoveTransitionOnSprintReady);
        TransitionManagerGlobal.ExitTransitionFromLoopingMid(null);
    }

	#region UI Backend
    private void LemmyInLimbo(LemmyInLimbo message)
    {
		// Lemmy entering limbo is handed to DeathToRestartFlow, whose own handler picks the death
		// path.
		MessageSystem.Send(new StartFinishLevelSequence());
    }
	#endregion
	
	#region Pitstops
	
    private void LevelPreloadDone(LevelPreloadDone message)
    {
        pitstopIDs.Add(LevelSectionDatabase.Instance.startRunPitstop.sectionID);
        pitstopIDs.Add(LevelSectionDatabase.Instance.pitStopA.sectionID);
        pitstopIDs.Add(LevelSectionDatabase.Instance.pitStopB.sectionID);

        // The three loads are asynchronous and may finish in any order, so each callback re-runs
        // the readiness check.
        LevelSectionsLoader.Instance.LoadSectionIntoSceneAsync(
            LevelSectionDatabase.Instance.startRunPitstop,
            StartRunPitstopLoaded);

        LevelSectionsLoader.Instance.LoadSectionIntoSceneAsync(
            LevelSectionDatabase.Instance.pitStopA,
            PitStopALoaded);

        LevelSectionsLoader.Instance.LoadSectionIntoSceneAsync(
            LevelSectionDatabase.Instance.pitStopB,
            PitStopBLoaded);

        // If identity is already initialized no listener is needed, because the last section
        // callback will see IsInitDone true.
        if (IdentityHandler.IsInitDone == false)
        {
			MessageSystem.Register<IdentityInitDone>(IdentityInitDone, this);
        }

        // The camera stays off until TriggerFirstPitstop sends EnableCamera.
        MessageSystem.Send(new DisableCamera());

        waitForExitTransition = true;
    }

    private void IdentityInitDone(IdentityInitDone message)
    {
        MessageSystem.UnRegister<IdentityInitDone>(IdentityInitDone);
        PistopsAndIdentityLoadedCheck();
    }

    private void StartRunPitstopLoaded(LevelSection section)
    {
        startRunSection = section;
        startRunSection.gameObject.SetActive(true);
        startRunCheckpoint = startRunSection.GetComponentInChildren<CheckPoint>();
        startRunPitstop = startRunSection.gameObject.GetComponentInChildren<PitStop>();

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
        // Called from all four ready callbacks; it acts only when all three sections are loaded
        // and identity is initialized.
        if (pitStopSectionB != null && pitStopSectionA != null && startRunSection != null && IdentityHandler.IsInitDone)
        {
            StartTheRun();
        }
    }

    private void OnRestartSprintFlow(ResetSprintFlow message)
    {
        // A restart skips waiting for TransitionOut, so the cutscene and first pitstop follow as
        // soon as the start section is set up.
        waitForExitTransition = false;

        StartTheRun();
    }

    /// <summary>starts the run after first pitstop is loaded...</summary>
    private void StartTheRun()
    {
        PitstopExitCounter = 0;
        currentSprint = null;

        UIController.Instance.CloseAllPanels();
        ItemEffectManager.Instance.ResetTemporaryItem();

        // Cleared so the new run's first pitstop takes the cash-in flow instead of the
        // leaderboard.
        hasBeenInFirstPitstop = false;
        CreateFirstActualSprint();

        MessageSystem.Send(new BeginRun(SprintTier.CurrentTier.TierNumber));
    }

    private void OnExitPitStop(ExitPitStop message)
    {
        PitstopExitCounter++;

        // CreateNextSprint passes suspendFinalize to LoadAndSetupSections, and finalization is
        // requested here as Lemmy leaves the pitstop.
        LevelSectionSequencer.FinalizeSprintSetup();
    }

    private void OnStartPitStopApproach(StartPitStopApproach message)
    {       
        MessageSystem.Send(new ReachedPitstopNumber(currentSprint.EndPitstopNumber));
    }

    private void OnEnterPitStop(EnterPitStop message)
    {
        enteredPitstop = message.PitStop;

        if (SessionHandler.Instance.SaveGame.HasBeenInPitstop == false)
        {
            // Written and saved only the first time any pitstop is entered. DeathToRestartFlow
            // reads this flag in story mode.
            SessionHandler.Instance.SaveGame.HasBeenInPitstop = true;
            SessionHandler.Instance.Save(true, true, false, null);
        }

        if (DoDeactivateSectionsOnEnterPiterstop)
		{
	        // Deactivate all sections currently loaded except the pitstops
    	    LevelSectionsLoader.Instance.DeactivateAllSectionsExcept(pitstopIDs);
		}

        // The start-run pitstop is entered first with the flag false, so cashing in begins at the
        // second pitstop of a run.
        if (hasBeenInFirstPitstop == true)
        {
            SessionHandler.Instance.CashInLevelSession();
        }

        if (hasBeenInFirstPitstop)
        {
            PitStopFlow.StartEndlessLeaderboardFlow(ExitPitStopCallback);
            
        }
        else
        {
            PitStopFlow.StartCashInToPitStopFlow(ExitPitStopCallback);
        }
    }

    /// <summary>
    /// The pitstop flow calls this when it finishes. It writes the session into the savegame and
    /// saves before Lemmy leaves, then marks the first pitstop as done.
    /// </summary>
    private void ExitPitStopCallback()
    {
        SessionHandler.GameSession.SaveToSavegame(SessionHandler.Instance.SaveGame);
        SessionHandler.Instance.Save(false, true, false, null);

        enteredPitstop.ExitPitstop();

        hasBeenInFirstPitstop = true;
    }

    private void OnPitStopMenuFullyOpened(OnPitStopMenuFullyOpened message)
    {
        // Loads the next sprint while the pitstop menu is open, starting from the section
        // connected to the current pitstop.
        CreateNextSprint(currentPitstop.connectedSection, SprintLoadedInPitstop, false);
    }

    private void SprintLoadedInPitstop()
    {
        MessageSystem.Send(new SprintLoadingInPitstopDone());
    }

    private void CreateNextSprint(LevelSection currentPitstopSection, Action sprintLoadedCallback, bool suspendFinalize)
    {
        MessageSystem.Send(new ShowLoadingIndicator());

        // Alternates targets. From pitstop A's section the target is B; from B or the start-run
        // section it is A. currentPitstop flips the same way, so startRunPitstop becomes pitstopA.
        m_otherPitstopSection = pitStopSectionA == currentPitstopSection ? pitStopSectionB : pitStopSectionA;
        currentPitstop = currentPitstop == pitstopA ? pitstopB : pitstopA;

        // Only the target pitstop gets doEnterPitstop true.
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

        // Uses the length from before this sprint's increase, and passes in the previous sprint
        // and both pitstops' database entries.
        currentSprint = SprintRandomizer.CreateSceneSectionsORRandomLibrarySprint(currentSprint, currentDuration, currentPitstopSection.databaseReference, m_otherPitstopSection.databaseReference, null);

        // E.g. with a minimum of 20, a maximum of 60 and an increment of 15, successive sprints
        // get 20, 35, 50, 60, 60.
        currentDuration = Mathf.Clamp(currentDuration + TweakableData.Instance.endlessModeSprintLengthIncrement, TweakableData.Instance.endlessModeMinSprintLength, TweakableData.Instance.endlessModeMaxSprintLength);

        // unload all sections that are not the 2 pitstops
        LevelSectionsLoader.Instance.UnloadCollectionOfSections(
            LevelSectionsLoader.Instance.GetSectionIDsInScene(pitstopIDs), 
            SectionsUnloaded);
    }

    private void SectionsUnloaded()
    {
        // setup everything correctly
        LevelSectionSequencer.LoadAndSetupSections(
            m_currentPitstopSection,
            m_otherPitstopSection,
            m_currentPitstopSection.transform,
            currentSprint,
            m_sprintLoadedCallback,
            SectionSetupDone,
            m_suspendFinalize);
    }

    void SectionSetupDone()
    {
        // Pairs with the ShowLoadingIndicator sent at the start of CreateNextSprint.
        MessageSystem.Send(new HideLoadingIndicator());
    }
	#endregion
	
	#region Start Run Flow


    private void TriggerFirstPitstop()
    {
		PlayMakerFSM.BroadcastEvent("OpenPauseButton");

        currentDuration = TweakableData.Instance.endlessModeMinSprintLength;

        // create first pitstop here
        startRunPitstop.doEnterPitstop = true;
        // The start-run pitstop is entered as the opening one. pitstopA is enabled too, since it
        // is the first target CreateNextSprint picks.
        startRunPitstop.IsOpeningPitstop = true;

        pitstopA.doEnterPitstop = true;

        startRunSection.EnterSection();

        // Lemmy spawns at the start section's checkpoint before the pitstop is entered.
        MessageSystem.Send(new SpawnLemmyImmediate(startRunCheckpoint));
        startRunPitstop.EnterPitStop();

		RenderSettingsHandler.LerpToSettings(startRunPitstop.enterSectionRenderSettings, 0);

        MessageSystem.Send(new SprintIsReady());
        MessageSystem.Send(new EnableCamera());
    }
	
	
	
    private void CreateFirstActualSprint()
    {
        // Restarts the alternation from the start-run pitstop, so the next sprint heads for
        // pitstopA.
        currentPitstop = startRunPitstop;
        currentSprint = SprintData.CreateStartSprint();

        // reset player progress
        SessionHandler.GameSession.LoadSavegame(SessionHandler.Instance.SaveGame);

        SprintTier cachedTier = SprintTier.CurrentTier;
                                         
        // With no current tier the run reset is skipped.
        if(cachedTier != null)
            SessionHandler.Instance.ResetRun(cachedTier, 0);

        currentSprint.totalDuration = SessionHandler.GameSession.SprintStartDuration;
        startRunSectionLoaded = false;        

        LevelSectionSequencer.LoadAndSetupSections(startRunSection, null, null, currentSprint, null, StartRunSectionsSetupDone);

        // Called here and from the setup-done callback, because the setup may finish before or
        // after this point. Only the first call with startRunSectionLoaded true acts.
        PlayStartRunFlowCheck();
    }

    // DEBUG METHOD - Used for skipping to next pitstop.
    public void MoveLemmyToCurrentPitstopStartNode(SkipToNextPitstop message)
    {
        // Teleports Lemmy to the start node of the section connected to the current pitstop.
        Lemmy.Instance.MoveTo(currentPitstop.connectedSection.startNode.transform);
    }


    void StartRunSectionsSetupDone()
    {
        startRunSectionLoaded = true;

        PlayStartRunFlowCheck();
    }

    void PlayStartRunFlowCheck()
    {
        if (startRunSectionLoaded)
        {
            startRunSectionLoaded = false;
            // if game was started via preloader, the tier logo will already be in scene due to a fade out transition
            if (waitForExitTransition)
            {
                // Wait for TransitionOut to happen so the tier signpost can appear, then trigger the restart animation
                if(!MessageSystem.IsRegistered<TransitionOut>(StartRunCutsceneResumeTime))
                    MessageSystem.Register<TransitionOut>(StartRunCutsceneResumeTime, gameObject);
            }
            else
            {
                // On a restart the falling-asleep cutscene and the first pitstop begin at once.
                deathToRestartSequence.StartRestartSequence();

                TriggerFirstPitstop();
            }

            MessageSystem.Send(new SprintIsReady());
        }
    }
	
    void StartRunCutsceneResumeTime(TransitionOut message)
    {
        // One-shot: it unregisters so a later TransitionOut does not replay the cutscene.
        MessageSystem.UnRegister<TransitionOut>(StartRunCutsceneResumeTime);
        deathToRestartSequence.StartRestartSequence();

        TriggerFirstPitstop();
    }

    #endregion
}
}
