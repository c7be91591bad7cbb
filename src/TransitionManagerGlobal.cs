/*
 * Runs a screen transition between levels as a four-state machine. StartTransitionToLoopingMid
 * queues callbacks and enters TransitionStarting, which scrubs the start clip by stateFraction
 * before moving on to MidTransitionLooping. There the mid callback runs once and the looping
 * callback runs on each update. ExitTransitionFromLoopingMid plays the end clip in
 * TransitionEnding and then goes back to Idle; the ending exit runs onTransitionComplete and hides
 * the object. The restart flows wrap a core restart in this pair and wait for SprintIsReady before
 * exiting.
 */
using UnityEngine;
using ElvaRen.Framework;
using System;
using ElvaRen.Messages.Tentacles2Touch;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using static ElvaRen.Messages.Tentacles2Touch.UIMessages;

/// <summary>
/// Transition manager global between levels
/// </summary>
public class TransitionManagerGlobal : FSMMonoRSCSingleton<TransitionManagerGlobal, TransitionManagerGlobal.Creator>
{
    public struct Creator : SingletonCreator
    {
        string SingletonCreator.ResourcePath { get { return "Core/RSC_TransitionManagerGlobal"; } }
    }

    private Action onMidTransition;
    private Action onMidTransitionLoopingUpdate;
    private Action onTransitionComplete;

    public float transitionStartDuration = 1.5f;
    public float transitionExitDuration = 1.5f;
    public string startTransitionAnimationClip;
    public string endTransitionAnimationClip;
    public string midTransitionLoopAnimationClip;
    public Animation animation;

    private AnimationState currentAnimationState;

    #region FSMState assignment fields
    // ReSharper disable InconsistentNaming
    private FSMState Idle;
    private FSMState TransitionStarting;
    private FSMState MidTransitionLooping;
    private FSMState TransitionEnding;
    // ReSharper restore InconsistentNaming
    #endregion

    #region Public accessors
    public static void StartTransitionToLoopingMid(Action onMidTransition = null, Action onMidTransitionLoopingUpdate = null)
    {
        // Callbacks are chained with +=, so repeated calls before the midpoint all run. A null
        // argument adds nothing.
        Instance.onMidTransition += onMidTransition;
        Instance.onMidTransitionLoopingUpdate += onMidTransitionLoopingUpdate;
        // A transition starts only from Idle or TransitionEnding. While starting or looping, new
        // callbacks join the transition already running.
        if (Instance.currentState == Instance.Idle
            || Instance.currentState == Instance.TransitionEnding)
            Instance.ChangeState(Instance.TransitionStarting, Instance.transitionStartDuration, Instance.MidTransitionLooping);
    }

    public static void ExitTransitionFromLoopingMid(Action onTransitionComplete = null)
    {
        // Unlike the start call, this replaces the complete callback rather than chaining it. It
        // also clears the looping callback so that it does not carry into the next transition.
        Instance.onTransitionComplete = onTransitionComplete;
        Instance.onMidTransitionLoopingUpdate = null;
        Instance.ChangeState(Instance.TransitionEnding, Instance.transitionExitDuration, Instance.Idle);
        MessageSystem.Send(new TransitionOut());
    }

    public static void StartRestartWithNewSavegameFlow()
    {
        StartTransitionToLoopingMid(OnTransitionMidRestartWithNewSavegame, null);
    }

    private static void OnTransitionMidRestartWithNewSavegame()
    {
        // Registered only at the midpoint, so the handler listens just during this restart. The
        // stop-time entry is paired with RemoveStopTime in SprintIsReady.
        MessageSystem.Register<SprintIsReady>(SprintIsReady);
        TimeUtils.AddStopTime("RestartingSprint");

        Core.RestartWithNewSavegame();
    }

    public static void StartRestartFromTierFlow()
    {
        StartTransitionToLoopingMid(OnTransitionMidRestartLevel, null);
    }

    private static void OnTransitionMidRestartLevel()
    {
        MessageSystem.Register<SprintIsReady>(SprintIsReady);
        TimeUtils.AddStopTime("RestartingSprint");

        Core.RestartLevel(ElvaRen.Tentacles2Touch.SprintTier.CurrentTier);
    }

    /// <summary>
    /// Ends the mid loop, releases the RestartingSprint stop time and unregisters itself, so each
    /// restart handles one ready message.
    /// </summary>
    private static void SprintIsReady(SprintIsReady message)
    {
        ExitTransitionFromLoopingMid(null);
        TimeUtils.RemoveStopTime("RestartingSprint");

        MessageSystem.UnRegister<SprintIsReady>(SprintIsReady);
    }
    #endregion

    protected override void Awake()
    {
        base.Awake();

        OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(gameObject);

        #region FSM States
        Idle = AddStateToList("Idle", null, OnIdleEnter);
        TransitionStarting = AddStateToList("TransitionStarting", OnTransitionStartingUpdate, OnTransitionStartingEnter, OnTransitionStartingExit);
        TransitionEnding = AddStateToList("TransitionEnding", OnTransitionEndingUpdate, OnTransitionEndingEnter, OnTransitionEndingExit);
        MidTransitionLooping = AddStateToList("MidTransitionLooping", OnMidTransitionLoopingUpdate, OnMidTransitionLoopingEnter, OnMidTransitionLoopingExit);
        #endregion

        ChangeState(Idle);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void BatchUpdate()
    {
        Profiler.BeginSample("TransitionManager.BatchUpdate");
        if (currentState != null) {
            // Uses delta time that ignores the time scale, so the transition keeps advancing while
            // stop-time entries are active.
            var deltaTime = TimeUtils.deltaTimeIgnoreTimescale;
            currentState.Update(deltaTime);
        }
        Profiler.EndSample();
    }

    #region FSM State callbacks

    private void OnIdleEnter()
    {
        gameObject.SetActive(false);
    }

    private void OnTransitionStartingEnter()
    {
        gameObject.SetActive(true);
        // Searches inactive children too, because OnTransitionEndingEnter left the UI child
        // disabled.
        var uiComponent = transform.GetComponentInChildren(typeof(UIRoot), true);
        if (uiComponent) uiComponent.gameObject.SetActive(true);

        MessageSystem.Send(new TransitionInStarted());
        
        // Play the IN animation from the beginning
        currentAnimationState = animation[startTransitionAnimationClip];
        currentAnimationState.enabled = true;
        currentAnimationState.weight = 1;
        // At speed 0 the clip never advances on its own; OnTransitionStartingUpdate sets its time
        // every frame.
        currentAnimationState.speed = 0;
        currentAnimationState.normalizedTime = 0;
    }

    private void OnTransitionStartingUpdate(float deltaTime)
    {
        // Maps progress through the state onto the clip, so a stateFraction of 0.5 poses the clip
        // at its midpoint.
        currentAnimationState.normalizedTime = stateFraction;
    }

    private void OnTransitionStartingExit()
    {
        // Remove the IN animtion and prepare the OUT animtion to be played in OnTransitionEndingUpdate  
        currentAnimationState.enabled = false;
        currentAnimationState.weight = 0;

        // The end clip is posed at its first frame here and stays that way through the whole mid
        // loop.
        currentAnimationState = animation[endTransitionAnimationClip];
        currentAnimationState.enabled = true;
        currentAnimationState.weight = 1;
        currentAnimationState.speed = 0;
        currentAnimationState.normalizedTime = 0;
    }

    private void OnMidTransitionLoopingEnter()
    {
    }

    private void OnMidTransitionLoopingUpdate(float deltaTime)
    {
        Profiler.BeginSample("TransitionManager.OnMidTransitionLoopingUpdate");
        // onMidTransition fires on the first looping update only and is then cleared, so a later
        // start must queue it again.
        if (onMidTransition != null) {
            onMidTransition();
            onMidTransition = null;
        }
        if (onMidTransitionLoopingUpdate != null)
            onMidTransitionLoopingUpdate();
        Profiler.EndSample();
    }

    private void OnMidTransitionLoopingExit()
    {
    }

    private void OnTransitionEndingEnter()
    {
        // Hide UI 
        var uiComponent = transform.GetComponentInChildren(typeof(UIRoot));
        // The UI child is hidden at the start of the exit; OnTransitionStartingEnter shows it again.
        if (uiComponent) uiComponent.gameObject.SetActive(false);
        
        // Fetched again because ExitTransitionFromLoopingMid can enter this state from any state,
        // not only from the loop.
        currentAnimationState = animation[endTransitionAnimationClip];
        currentAnimationState.enabled = true;
        currentAnimationState.weight = 1;
        currentAnimationState.speed = 0;
        currentAnimationState.normalizedTime = 0;
    }

    private void OnTransitionEndingUpdate(float deltaTime)
    {
        currentAnimationState.normalizedTime = stateFraction;
    }

    private void OnTransitionEndingExit()
    {
        // Cleared after one call so that a later exit does not repeat it; GlobalTransitionDone is
        // sent only after the object is hidden.
        if (onTransitionComplete != null) {
            onTransitionComplete();
            onTransitionComplete = null;
        }
        gameObject.SetActive(false);
        MessageSystem.Send(new GlobalTransitionDone());
    }

    #endregion

}
