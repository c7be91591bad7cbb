/*
 * Shows a coin total that counts up toward its target instead of jumping to it. SetLabel computes
 * the target: sprint gold only, or vault coins plus sprint gold. It subtracts coins held back in
 * the shared static counter, starts a gain animation when the target moves, and shows or hides a
 * VIP bonus percentage. Update calls SetLabel every frame and moves currentShown toward the target
 * at a rate read from a curve. Coin messages can open the owning panel, and a sprint reset returns
 * the counter to its empty state.
 */
using UnityEngine;
using static ElvaRen.Messages.CommerceMessages;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using ElvaRen.Tentacles2Touch;
using static ElvaRen.Messages.Tentacles2Touch.SprintFlow;
using static ElvaRen.Messages.Tentacles2Touch.UIMessages;

public class CoinsToLabel : MonoBehaviour 
{
    [SerializeField]
    UILabel label;
	[SerializeField]
	UILabel vipBonusLabel;
	[SerializeField]
	GameObject vipBonusParent;
    [SerializeField]
    RealTimeAnimation animation;
    [SerializeField]
    AnimationClip coinsGainedAnimation;
    [SerializeField]
    AnimatedPanel owningPanel;
    [SerializeField]
    bool onlySprintGold;
    [SerializeField]
    AnimationCurve countPerSecondCurve = AnimationCurve.Linear(0, 0.2f, 1, 1);
    [SerializeField]
    float countCurveX = 100;
    [SerializeField]
    float countCurveY = 50;

    /// <summary>
    /// Coins held back from display, shared by every instance; SetLabel clamps a negative value to
    /// zero.
    /// </summary>
    static int m_suppresedWaitingForBling = 0;
    public static int suppresedWaitingForBling
    {
        get { return m_suppresedWaitingForBling; }
        set { m_suppresedWaitingForBling = value; }
    }

    /// <summary>
    /// -1 means nothing is shown yet; OnCoinsChanged sets it to 0 before opening a closed panel, so
    /// counting starts from zero.
    /// </summary>
    int currentShown = -1;
    int showThis;
    /// <summary>
    /// Carries the fractional part of the count between frames, so slow rates still add whole coins
    /// over time.
    /// </summary>
    float countUp;

    static ScoreSettings scoreSettings;

	// Use this for initialization
	void Awake () 
    {
		if (scoreSettings == null) 
		{
			// Loaded once and cached in the static field for all instances.
			scoreSettings = EffectSetting<ScoreSettings, ScoreEffect>.Get();
        }

        MessageSystem.Register<VaultChanged>(OnVaultChanged, gameObject);
        MessageSystem.Register<CoinsChanged>(OnCoinsChanged, gameObject);
        MessageSystem.Register<AddGold>(OnAddGold, gameObject);
        MessageSystem.Register<ResetSprintFlow>(OnResetSprintFlow, gameObject);
        if (owningPanel != null)
        {
            owningPanel.gameObject.SetActive(false);
        }
    }

    void OnResetSprintFlow(ResetSprintFlow message)
    {
        currentShown = -1;
        showThis = 0;
        countUp = 0;
        // Clears the text; Update writes it again only once the shown count moves.
        label.text = string.Empty;
        SetLabel();
        if (owningPanel != null)
        {
            owningPanel.gameObject.SetActive(false);
        }
    }

    void OnEnable()
    {
        SetLabel();
    }

    void OnPanelUpdate()
    {
        SetLabel();
    }

    void SetLabel()
    {
        if (suppresedWaitingForBling < 0)
        {
            suppresedWaitingForBling = 0;
        }
        if (onlySprintGold)
        {
            showThis = SessionHandler.SprintSession.TotalGoldThisSprint - suppresedWaitingForBling;
        }
        else
        {
            showThis = IdentityHandler.Vault.Coins + SessionHandler.SprintSession.Gold - suppresedWaitingForBling;
        }

        // Starts the gain clip only when the target differs from the shown value and no clip is
        // already playing.
        if (animation != null && showThis != currentShown && !animation.HasClip)
        {
            animation.PlayClip(coinsGainedAnimation);
        }

		if (vipBonusLabel != null && vipBonusParent != null ) {
			if (scoreSettings.VIPMultiplier != 0f) {
				vipBonusParent.SetActive(true);
				// For example, a multiplier of 0.25 shows "+25%".
				vipBonusLabel.text = "+" + (scoreSettings.VIPMultiplier*100f).ToString() + "%";
			}
			else {
				vipBonusParent.SetActive(false);
				vipBonusLabel.text = string.Empty;
			}
		}
    }

    void Update()
    {
        SetLabel();

        int diff = showThis - currentShown;
        if (diff != 0)
        {
            // Rate in coins per second: the gap divided by countCurveX feeds the curve, and the
            // result is scaled by countCurveY. With the defaults, a gap of 100 gives input 1 and
            // curve value 1, so 50 per second; at 60 frames per second that adds about 0.83 per
            // frame, and countUp passes 1 roughly every second frame.
            float perSecondCurveValue = countCurveY * MathUtils.MirroredCurveEvaluation(countPerSecondCurve, (float)diff / (float)countCurveX);
            // For a positive gap, Min caps the step at the remaining gap so the count cannot
            // overshoot the target.
            countUp += Mathf.Min(perSecondCurveValue * TimeUtils.deltaTimeIgnoreTimescale, diff);
            int increase = (int)countUp;
            countUp -= increase;
            currentShown += increase;
            label.text = currentShown.ToString();
        }
    }


    void OnAddGold(AddGold message)
    {
        // Opens the panel on added gold only during gameplay, and only when it is neither open nor
        // opening.
        if (owningPanel != null && !owningPanel.IsOpen && !owningPanel.IsOpening && Core.GlobalState == Core.State.InGameplay)
        {
            owningPanel.Open();
        }
    }

    void OnVaultChanged(VaultChanged message)
    {
        SetLabel();

    }

    void OnCoinsChanged(CoinsChanged message)
    {
        if (owningPanel != null && owningPanel.IsClosed)
        {
            if(currentShown == -1)
            {
                currentShown = 0;
                label.text = currentShown.ToString();
            }
            owningPanel.Open();
        }
        SetLabel();
    }
}
