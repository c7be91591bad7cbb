/*
 * Shows a one-time tutorial for the first unlocked power whose tutorial has not been seen, a few
 * seconds after leaving a pit stop. OnExitPitstop picks the panel and starts a countdown, Update
 * counts it down, and OpenTutorial opens the panel. OpenTutorial also tops up that power's items,
 * marks the tutorial shown, adds a time stop and waits for that power's activation message. The
 * activation handler lifts the stop, closes the panel and unsubscribes. A spawn or a death cancels
 * a pending tutorial.
 */
using System;
using UnityEngine;
using ElvaRen.Framework;

using static ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using static ElvaRen.Messages.Tentacles2Touch.PowerMessages;

public class SwipeTutorial : MonoBehaviour {

	public AnimatedPanel shieldTutorial;
	public AnimatedPanel bombTutorial;
	public AnimatedPanel clawTutorial;

	float showTutorialCountdown;
	bool isTutorialPending;
	AnimatedPanel tutorialToShow;
    /// <summary>
    /// Seconds between leaving the pit stop and opening the tutorial.
    /// </summary>
    float delayAfterExitPitstop = 3f;

	private void Awake() {
		this.Register<LemmySpawned>(this.LemmySpawned);
		this.Register<LemmyDeath>(this.LemmyDeath);
        this.Register<ExitPitStop>(OnExitPitstop);
    }

    /// <summary>
    /// This removes the time stop that OpenTutorial added under the same key. Unsubscribing makes
    /// the handler run once per tutorial.
    /// </summary>
    void OnShieldActivated(ShieldActivated message)
    {
        TimeUtils.RemoveStopTime("SwipeTutorial");
        tutorialToShow.Close();
        tutorialToShow = null;
        this.UnRegister<ShieldActivated>(this.OnShieldActivated);
    }

    void OnBombActivated(BombActivated message)
    {
        TimeUtils.RemoveStopTime("SwipeTutorial");
        tutorialToShow.Close();
        tutorialToShow = null;
        this.UnRegister<BombActivated>(this.OnBombActivated);
    }

    void OnClawActivated(BezerkActivated message)
    {
        TimeUtils.RemoveStopTime("SwipeTutorial");
        tutorialToShow.Close();
        tutorialToShow = null;
        this.UnRegister<BezerkActivated>(this.OnClawActivated);
    }

	void OnExitPitstop(ExitPitStop message)
	{
		// Only one tutorial is chosen, in the order shield, bomb, claw. If none qualifies,
		// tutorialToShow keeps its value, which is null after a spawn, a death or a finished
		// tutorial.
		if (SessionHandler.Instance.SaveGame.ShieldUnlocked && !SessionHandler.Instance.SaveGame.ShieldTutorialShown)
		{
			tutorialToShow = shieldTutorial;
		}
		else if (SessionHandler.Instance.SaveGame.BombsUnlocked && !SessionHandler.Instance.SaveGame.BombTutorialShown)
		{
			tutorialToShow = bombTutorial;
		} 
		else if (SessionHandler.Instance.SaveGame.BezerkUnlocked && !SessionHandler.Instance.SaveGame.BezerkTutorialShown)
		{
			tutorialToShow = clawTutorial;
		}

		if (tutorialToShow != null)
		{
			isTutorialPending = true;
			showTutorialCountdown = delayAfterExitPitstop;
		}
	}

	void OpenTutorial() {
		if (tutorialToShow == shieldTutorial)
		{
            this.Register<ShieldActivated>(this.OnShieldActivated);
            int itemCount = IdentityHandler.Vault.Count(ItemLibrary.Instance.shieldResource.BrainCloudKey);
			// Tops up the stock to 3 when the player holds fewer than 2 items: 0 held gives 3, and
			// 1 held gives 2. With 2 or more, nothing is given.
			if(itemCount < 2)
				IdentityHandler.Vault.Give(ItemLibrary.Instance.shieldResource.BrainCloudKey, 3-itemCount, true);
			// The flag is set on open, so a later pit stop skips this tutorial in OnExitPitstop.
			SessionHandler.Instance.SaveGame.ShieldTutorialShown = true;
		}

		if (tutorialToShow == bombTutorial)
		{
			this.Register<BombActivated>(this.OnBombActivated);
			int itemCount = IdentityHandler.Vault.Count(ItemLibrary.Instance.bombResource.BrainCloudKey);
			if(itemCount < 2)
				IdentityHandler.Vault.Give(ItemLibrary.Instance.bombResource.BrainCloudKey, 3-itemCount, true);
			SessionHandler.Instance.SaveGame.BombTutorialShown = true;
		}

		if (tutorialToShow == clawTutorial)
		{
			this.Register<BezerkActivated>(this.OnClawActivated);
			int itemCount = IdentityHandler.Vault.Count(ItemLibrary.Instance.bezerkResource.BrainCloudKey);
			if(itemCount < 2)
				IdentityHandler.Vault.Give(ItemLibrary.Instance.bezerkResource.BrainCloudKey, 3-itemCount, true);
			SessionHandler.Instance.SaveGame.BezerkTutorialShown = true;
		}

		// tutorialToShow is non-null here, because the pending flag is only set alongside a chosen
		// panel. Clearing the flag makes Update open the panel once.
		tutorialToShow.Open();
		isTutorialPending = false;

        TimeUtils.AddStopTime("SwipeTutorial");
	}

	void LemmySpawned (LemmySpawned message)
	{
		// Cancels any pending countdown and forgets the chosen panel.
		showTutorialCountdown = 0;
		isTutorialPending = false;
		tutorialToShow = null;
	}

	void LemmyDeath (LemmyDeath message)
	{
		showTutorialCountdown = 0;
		isTutorialPending = false;
		tutorialToShow = null;
	}

	void Update ()
	{
		if (isTutorialPending)
		{
			showTutorialCountdown -= Time.deltaTime;
			// The panel opens on the first frame the countdown reaches zero or goes below it.
			if (showTutorialCountdown <= 0)
			{
				OpenTutorial();
			}
		}
	}
}
