/*
 * Runs the death and restart cutscenes as a state machine. Start builds the states, chains the
 * timed ones through nextState and stateDuration, and then sits in idle until a
 * StartFinishLevelSequence message arrives. In story mode the flow ends the level. If no pitstop
 * was ever entered it restarts from the tier; otherwise Lemmy explodes into a limbo where a revive
 * panel waits for a revive or forfeit message. Outside story mode it waits, plays Phluff waking
 * up, then loops a drowsy clip. StartRestartSequence plays Phluff falling asleep and returns to
 * idle.
 */
using UnityEngine;

using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using static ElvaRen.Messages.Tentacles2Touch.UIMessages;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;


public class DeathToRestartFlow : FSMMonoBehaviour
{
    private FSMState backToTutorial;
    private FSMState toReviveFlow;
    private FSMState lemmyExplosion;
    private FSMState inLimbo;
    private FSMState reviving;
    private FSMState wakingPhluff;
    private FSMState drowsyLooping;
    private FSMState waitForDeathCompletion;
    private FSMState phluffFallsAsleep;
    private FSMState idle;
    
    /// <summary>
    /// Shared by every cutscene state: each state's Enter swaps in its own clip and its Update sets
    /// the playback time.
    /// </summary>
    public ScrubbingAnimation cutsceneAnim;
    public AnimationClip drowsyAwake;
    public AnimationClip drowsyToSleep;
    public AnimationClip drowsyLoop;
    public UICachedPanel deathPanel;
    public UICachedPanel revivePanel;

    // Use this for initialization
    void Start()
    {
        //Setup States for the fsm
        backToTutorial = AddStateToList(
            new FSMState(this, "backToTutorial", null, BackToTutorialEnter, BackToTutorialExit)
        );
        toReviveFlow = AddStateToList(
            new FSMState(this, "toReviveFlow", null, ToReviveFlowEnter)
        );
        lemmyExplosion = AddStateToList(
            new FSMState(this, "lemmyExplosion", null)
        );
        inLimbo = AddStateToList(
            new FSMState(this, "inLimbo", null, InLimboEnter, InLimboExit)
        );
        reviving = AddStateToList(
            new FSMState(this, "reviving", null, ReviveEnter, ReviveExit)
        );
        wakingPhluff = AddStateToList(
            new FSMState(this, "wakingPhluff", PhluffWakesUpUpdate, PhluffWakesUpEnter, PhluffWakesUpExit)
        );
        drowsyLooping = AddStateToList(
            new FSMState(this, "drowsyLooping", DrowsyLoopingUpdate, DrowsyLoopingEnter)
        );
        phluffFallsAsleep = AddStateToList(
             new FSMState(this, "phluffFallsAsleep", PhluffFallsAsleepUpdate, PhluffFallsAsleepEnter, PhluffFallsAsleepExit)
        );
        idle = AddStateToList(
            new FSMState(this, "idle", null)
        );
        waitForDeathCompletion = AddStateToList(
            new FSMState(this, "waitForDeathCompletion")
        );
        
        //Setup Default State
        backToTutorial.stateDuration = 0.2f;

        // Timed revive chain: 0.2 s after the level ends comes 0.5 s of explosion, then limbo,
        // which has no timer and waits for a player message.
        toReviveFlow.nextState = lemmyExplosion;
        toReviveFlow.stateDuration = 0.2f;

        lemmyExplosion.nextState = inLimbo;
        lemmyExplosion.stateDuration = 0.5f;

        wakingPhluff.nextState = drowsyLooping;
        wakingPhluff.stateDuration = 2.8f;

        phluffFallsAsleep.nextState = idle;
        phluffFallsAsleep.stateDuration = 2.8f;

        // Non-story chain: a 1.7 s wait, 2.8 s of waking, then drowsyLooping, which has no
        // nextState and loops until something else changes state.
        waitForDeathCompletion.nextState = wakingPhluff;
        waitForDeathCompletion.stateDuration = 1.7f;
        
        // Idle has no update or timer, so the machine stays here until StartRestartSequence or the
        // finish-level message moves it.
        ChangeState(idle);

        MessageSystem.Register<StartFinishLevelSequence>(StartFinishLevelSequence, gameObject);
    }

	#region Handle generic death, or handle explicit timer death

    public void StartRestartSequence()
    {
		ChangeState(phluffFallsAsleep);
    }

    #endregion
    
    #region BackToTutorial
    void BackToTutorialEnter()
    {
        MessageSystem.Send(new OnFinishLevel());
    }

    void BackToTutorialExit()
    {
        // This runs when the state is left, not on entry, so OnFinishLevel goes out first and the
        // death is made final afterwards.
        Lemmy.Instance.healthLogic.DeathIsFinal();
        TransitionManagerGlobal.StartRestartFromTierFlow();
    }
    #endregion

    #region ToReviveFlow
    void ToReviveFlowEnter()
    {
        MessageSystem.Send(new OnFinishLevel());
    }
    #endregion

    #region Finish Level
    /// <summary>
    /// Lemmys health has reached 0. In story mode the BackToTutorial or ToReviveFlow state is triggered,
    /// otherwise the flow waits for the death to complete.
    /// </summary>
    void StartFinishLevelSequence(StartFinishLevelSequence message)
    {
        if (SessionHandler.Instance.GameMode == GameMode.Story)
        {
            // HasBeenInPitstop is saved the first time any pitstop is entered, so only then is the
            // revive path taken.
            if (SessionHandler.Instance.SaveGame.HasBeenInPitstop)
            {
                ChangeState(toReviveFlow);
            }
            else
            {
                ChangeState(backToTutorial);
            }
        }
        else
        {
            ChangeState(waitForDeathCompletion);
        }
    }
    #endregion

    #region InLimbo
    void InLimboEnter()
	{
		// The handlers live only while in limbo. InLimboExit removes them, so a late message can't
		// pull the flow back once it has moved on.
		MessageSystem.Register<ReviveDuringLimbo>(ReviveDuringLimbo, gameObject);
		MessageSystem.Register<ForfeitRevive>(ForfeitReviveDuringLimbo, gameObject);
		
		UIController.Instance.OpenPanel(revivePanel);
    }
	
	void ReviveDuringLimbo(ReviveDuringLimbo message)
	{
		ChangeState(reviving);
	}
	
	void ForfeitReviveDuringLimbo(ForfeitRevive message)
	{
		ChangeState(wakingPhluff);
	}

    void InLimboExit()
    {
		MessageSystem.UnRegister<ReviveDuringLimbo>(ReviveDuringLimbo);
		MessageSystem.UnRegister<ForfeitRevive>(ForfeitReviveDuringLimbo);
    }
    #endregion

    #region Revive
	
	void ReviveEnter()
	{
		UIController.Instance.ClosePanel(revivePanel);
        Lemmy.Instance.healthLogic.Revive();
	}
    void ReviveExit()
    {
        
    }

	
    #endregion

    void DrowsyLoopingEnter()
    {
        cutsceneAnim.clip = drowsyLoop;
    }

    void DrowsyLoopingUpdate(float deltaTime)
    {
        // Wraps the elapsed state time by the clip length to loop the clip; e.g. with a 2 s clip,
        // 5.3 s into the state gives a time of 1.3 s.
        cutsceneAnim.SetTime(stateTime % drowsyLoop.length);
    }


    void PhluffWakesUpEnter()
    {
        // Both the limbo forfeit and the non-story wait reach this point, so both commit the death
        // here.
        Lemmy.Instance.healthLogic.DeathIsFinal();

        //Play Phluff wakes up animation
        cutsceneAnim.gameObject.SetActive(true);
        cutsceneAnim.clip = drowsyAwake;
    }

    void PhluffWakesUpUpdate(float deltaTime)
    {
        // Scrubs the clip by the state's progress fraction instead of playing it, so its pacing
        // follows the 2.8 s set in Start.
        cutsceneAnim.SetFraction(stateFraction);
    }

    void PhluffWakesUpExit()
    {
		UIController.Instance.OpenPanel(deathPanel);
    }

	void PhluffFallsAsleepEnter()
	{
		cutsceneAnim.gameObject.SetActive(true);
		cutsceneAnim.clip = drowsyToSleep;
	}

	void PhluffFallsAsleepUpdate(float deltaTime)
	{
		cutsceneAnim.SetFraction(stateFraction);
	}

	void PhluffFallsAsleepExit()
	{
        // Signals that the falling-asleep clip is over, then hides the animation object, since
        // idle shows no cutscene.
        MessageSystem.Send(new IntroSequenceDone());
		cutsceneAnim.gameObject.SetActive(false);
	}
}
