/*
 * Runs the daily return bonus sequence over an ordered row of day tiles. StartBonusFlow marks
 * earlier days as completed, marks the clamped current day as the bonus day, and leaves later days
 * idle, staggering the transitions. When the bonus tile pops, PopGold credits the coins and fires
 * coin effects. Each effect shrinks a shared suppression counter, and the check-mark callback
 * clears whatever is left.
 */
using UnityEngine;
using static ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using ElvaRen.Framework;

public class DailyReturnBonusPanel : MonoBehaviour {

    public DailyReturnBonusEntry[] Entries;

    int m_returnDays;

    void Awake()
    {
        for (int i = 0; i < Entries.Length; i++)
        {
            Entries[i].SetDay(i);
        }
    }

    public void StartBonusFlow(int returnDays)
    {
        m_returnDays = returnDays;
        for (int i = 0; i < Entries.Length; i++)
        {

            // Example with 7 tiles and returnDays 3: the clamp gives 2, so tiles 0 and 1 complete
            // after 0.4 s and 0.55 s, and tile 2 becomes the bonus day after 0.7 s. Zero or fewer
            // days clamp to tile 0, and more days than tiles clamp to the last tile.
            if (i < Mathf.Clamp(returnDays -1, 0, Entries.Length - 1 ))
            {
                Entries[i].ChangeState(Entries[i].Idle, i * 0.15f + 0.4f, Entries[i].CompletedDay);
            }
            else if(i == Mathf.Clamp(returnDays-1, 0, Entries.Length -1))
			{
                Entries[i].ChangeState(Entries[i].Idle, i * 0.15f + 0.4f, Entries[i].BonusDay);
                Entries[i].OnBonusDayPopGold = PopGold;
	            Entries[i].OnBonusDayPopCheckMark = BonusDayPopCheckMark;
			}
            else
            {
                Entries[i].ChangeState(Entries[i].Idle);
            }
        }
    }

    void BonusDayPopCheckMark(DailyReturnBonusEntry fromEntry)
    {
        // Clearing the counter releases any coins the effects did not account for, because integer
        // division leaves a remainder.
        CoinsToLabel.suppresedWaitingForBling = 0;
    }

    void PopGold(DailyReturnBonusEntry fromEntry)
    {
        int bonusAmount = TweakableData.Instance.DailyReturnBonus[Mathf.Clamp(m_returnDays-1, 0, TweakableData.Instance.DailyReturnBonus.Length - 1)];
        IdentityHandler.Vault.Credit("Daily Return Bonus", (uint)bonusAmount, false, string.Empty, true, string.Empty, string.Empty);

        // Example: a bonus of 500 gives sqrt(150) = 12, plus 20 = 32 effects, and 500 / 32 = 15
        // per effect. The 32 effects remove 480, so 20 stay suppressed until the check mark pops.
        // The count stays between 20 and 80; 80 is reached from a bonus of 12000.
        int fxCount = Mathf.Min((int)Mathf.Sqrt(bonusAmount * 0.3f) + 20, 80);
        int suppressedPerBling = bonusAmount / fxCount;

        CoinsToLabel.suppresedWaitingForBling = bonusAmount;

        for (int i = 0; i < fxCount; i++)
        {
            // Effects start 0.03 s apart; each lowers the counter but never below zero.
            fromEntry.coinBling.FireBling(delegate()
            {
                CoinsToLabel.suppresedWaitingForBling = Mathf.Max(CoinsToLabel.suppresedWaitingForBling - suppressedPerBling, 0);
            }, i * 0.03f);
        }
    }
}
