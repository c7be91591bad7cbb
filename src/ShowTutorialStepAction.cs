/*
 * Shows a tutorial message and a chain of tap-here indicators when activated during gameplay,
 * optionally stopping time until the player shoots a tentacle or the claw. Update closes the
 * message once RemoveMessageCondition holds. It also steps through the indicators, showing each
 * one until its tap condition holds and then the next. RemoveMessage hides every indicator and
 * sends the close and end messages; it runs on reset or when the removal condition is met. The
 * stop-time key "TutorialMessage" is shared by activation, the resume handlers and reset.
 */
using UnityEngine;
using static ElvaRen.Tentacles2Touch.TutorialMessages;
using static ElvaRen.Messages.Tentacles2Touch.InputMessages;
using ElvaRen.Framework.Localization;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using System;

public class ShowTutorialStepAction : BaseAction {

	public LocalizedString Message;

    public TapHereEntry[] TapHereIndicators;
    /// <summary>
    /// Index of the indicator now shown; it equals TapHereIndicators.Length once all of them have
    /// been tapped.
    /// </summary>
    int m_currentTapIndicator = 0;

    public bool StopTime;
    /// <summary>
    /// True while this step holds the time stop, so a resume handler lifts it only once.
    /// </summary>
    bool m_isTimeStopped = false;

	public enum ResumeTime {
		ShootTentacle,
		ShootClaw,
	}

	[SerializeField]
	public ResumeTime m_resumeTime;
	
	public BaseCondition RemoveMessageCondition;

	bool m_isShowingMessage;

    void Awake()
    {
        // Every indicator starts hidden, so none appears before activation.
        for (int i = 0; i < TapHereIndicators.Length; i++)
        {
            TapHereIndicators[i].TapHereIndicator.SetActive(false);
        }
    }

	protected override void DoOnActivate()
    {
        base.DoOnActivate();

        // Outside gameplay nothing is shown, though the base activation has already run.
        if (Core.GlobalState != Core.State.InGameplay) return;


		Lemmy.Instance.TentacleLogic.EnableClaw();

		ElvaRen.Framework.MessageSystem.Send(new EnableShootingInput("PitStop"));




		if (StopTime) {
			TimeUtils.AddStopTime("TutorialMessage");
			m_isTimeStopped = true;

			switch (m_resumeTime) {
				case ResumeTime.ShootTentacle:
				// The handler is registered against gameObject. The m_isTimeStopped check means
				// only the first shot after the stop lifts it.
				ElvaRen.Framework.MessageSystem.Register<OnLemmyShoot>(message => {
					
					if (m_isTimeStopped){
						TimeUtils.RemoveStopTime("TutorialMessage");
						TimeUtils.AddTimeScaleMod("TutorialTimeFadeIn", 0.5f, TimeScaleMod.ApplyMode.Multiply, 4, 0, 2f);
						m_isTimeStopped = false;
					}
				}, gameObject);
				break;
				case ResumeTime.ShootClaw:
				ElvaRen.Framework.MessageSystem.Register<ClawShoot>(message => {
					
					if (m_isTimeStopped){
						TimeUtils.RemoveStopTime("TutorialMessage");
						TimeUtils.AddTimeScaleMod("TutorialTimeFadeIn", 0.5f, TimeScaleMod.ApplyMode.Multiply, 4, 0, 2f);
						m_isTimeStopped = false;
					}
				}, gameObject);
				break;
			}


		}

		ElvaRen.Framework.MessageSystem.Send (new ShowTutorial (Message));
		ElvaRen.Framework.MessageSystem.Send (new ElvaRen.Messages.Tentacles2Touch.LevelMessages.StartTutorial ());

       
        // The indicators restart from the first one on every activation.
        if (TapHereIndicators.Length > 0)
        {
            m_currentTapIndicator = 0;
            TapHereIndicators[0].TapHereIndicator.SetActive(true);
        }

		m_isShowingMessage = true;
	}

	protected override void DoOnReset () {
		base.DoOnReset ();

		// Lifts the stop under the same key whenever StopTime is set, whether or not a shot has
		// already lifted it.
		if (StopTime) {
			TimeUtils.RemoveStopTime("TutorialMessage");
		}

		RemoveMessage ();
	}

	/// <summary>
	/// Disables the claw when this step resumes on a claw shot; DoOnActivate enables it again.
	/// </summary>
	void OnSectionEnter (){
		if (m_resumeTime == ResumeTime.ShootClaw) {
			Lemmy.Instance.TentacleLogic.DisableClaw();
		}
	}

    void RemoveMessage()
    {
        for (int i = 0; i < TapHereIndicators.Length; i++)
        {
            TapHereIndicators[i].TapHereIndicator.SetActive(false);
        }

     

        ElvaRen.Framework.MessageSystem.Send(new CloseTutorial(Message));
        ElvaRen.Framework.MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.LevelMessages.EndTutorial());
		m_isShowingMessage = false;

    }

	void Update(){
		
		// This check runs first, so on a frame that meets the removal condition m_isShowingMessage
		// is already false before the tap check.
		if (m_isShowingMessage && RemoveMessageCondition != null && RemoveMessageCondition.conditionStatus) 
        {
			RemoveMessage();
		}

        // Advances at most one indicator per frame. With three indicators whose conditions all
        // hold, the third is reached on the third frame, and the index then stops at 3.
        if(m_isShowingMessage && m_currentTapIndicator < TapHereIndicators.Length && TapHereIndicators[m_currentTapIndicator].TapDoneCondition.conditionStatus)
        {
                TapHereIndicators[m_currentTapIndicator].TapHereIndicator.SetActive(false);
                m_currentTapIndicator++;
                if (m_currentTapIndicator < TapHereIndicators.Length)
                {
                    TapHereIndicators[m_currentTapIndicator].TapHereIndicator.SetActive(true);
                }
        }
	}



}
