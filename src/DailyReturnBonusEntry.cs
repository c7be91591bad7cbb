/*
 * One day tile in the daily return bonus strip, driven by a three-state FSM: Idle hides the check
 * mark, CompletedDay shows it, and BonusDay animates the tile. In BonusDay, timed events fire
 * OnBonusDayPopGold after 0.15 s and then show the check mark and fire OnBonusDayPopCheckMark
 * after 0.9 s. The owning panel assigns those callbacks and picks the state for each tile. Exiting
 * BonusDay restores the scale, the panel depth and the background.
 */
using UnityEngine;
using System;
using ElvaRen.Framework;

public class DailyReturnBonusEntry : FSMMonoBehaviour {

    public FSMState Idle, CompletedDay, BonusDay;

    public GameObject CheckMark;
    public GameObject CheckedBackground;

    public AnimationCurve BonusDayScale;

    public Action<DailyReturnBonusEntry> OnBonusDayPopGold;
    public Action<DailyReturnBonusEntry> OnBonusDayPopCheckMark;

    public UIBlingData coinBling;

	public UIPanel Panel;

    /// <summary>
    /// Captured in Awake so that EnterBonusDay can raise the depth by one and ExitBonusDay can put
    /// it back exactly.
    /// </summary>
    private int originalPanelDepth;
    // Use this for initialization
    void Awake () {
        Idle = AddStateToList("Idle", null, EnterIdle);
        CompletedDay = AddStateToList("CompletedDay", null, EnterCompletedDay);
        BonusDay = AddStateToList("BonusDay", UpdateBonusDay, EnterBonusDay, ExitBonusDay);

        // Both callbacks are null-checked because only the tile chosen as the bonus day has them
        // assigned.
        BonusDay.AddTimedEvent(() => 
        {
            if (OnBonusDayPopGold != null)
            {
                OnBonusDayPopGold(this);
            }
        }, 0.15f);
        BonusDay.AddTimedEvent(()=> 
        {
            CheckMark.SetActive(true);
            if (OnBonusDayPopCheckMark != null)
            {
                OnBonusDayPopCheckMark(this);
            }
        }, 0.9f);

		originalPanelDepth = Panel.depth;
        CheckedBackground.SetActive(false);

        ChangeState(Idle);
	}

    private void EnterBonusDay()
    {
		// Raising the depth by one lets the scaled-up tile draw over its neighbours while it
		// animates.
		Panel.depth = originalPanelDepth + 1;
        CheckedBackground.SetActive(true);
    }

    private void UpdateBonusDay(float deltaTime)
    {
        // The scale follows the curve over the time spent in the state, so the curve's shape alone
        // sets the pop animation.
        transform.localScale = Vector3.one * (BonusDayScale.Evaluate(stateTime));
    }

    private void ExitBonusDay()
    {
        transform.localScale = Vector3.one;
		Panel.depth = originalPanelDepth;
        CheckedBackground.SetActive(false);
    }

    private void EnterCompletedDay()
    {
        CheckMark.SetActive(true);
    }

    private void EnterIdle()
    {
        CheckMark.SetActive(false);
    }
    
    public UILabel bonusAmountLabel;
    public UILocalizeLabel dayLabel;
    public void SetDay(int dayIndex)
    {
        // dayIndex indexes DailyReturnBonus directly, so it must be less than that array's length.
        bonusAmountLabel.text = TweakableData.Instance.DailyReturnBonus[dayIndex].ToString();
        // The label shows a 1-based day number; for example, index 0 is displayed as day 1.
        dayLabel.SetFormatStrings(new object[]{dayIndex+1});
    }
}
