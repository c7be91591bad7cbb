/*
 * Drives a shop button that buys back one heart. Each frame it prices the heal from a tier table
 * indexed by current health, disables the button at full health, and highlights it while health is
 * 1 or less. A click either debits the price and heals one point or, when coins fall short, sends
 * OpenBuyGold; the parent cached panel's widgets are refreshed afterwards.
 */
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.UIMessages;
using UnityEngine;

public class RestoreHealth : MonoBehaviour
{
    private UIButton button;

    public UILabel priceLabel;

    private UICachedPanel parentPanel;

    public HighlightUIElement Highlight;

    /// <summary>
    /// int.MinValue differs from any real price, so the first Update counts as a price change.
    /// </summary>
    private int currentPrice = int.MinValue;

    void Start()
    {
        parentPanel = UICachedPanel.FindParentCachedPanel(transform);
	}

	// Update is called once per frame
	protected void Update () 
    {
	    if(button == null)
        {
            button = gameObject.GetComponent<UIButton>();
        }

        // With no player or health logic, the button cannot be clicked.
        if (Lemmy.Instance == null || Lemmy.Instance.healthLogic == null)
        {
            GetComponent<Collider>().enabled = false;
            return;
        }

        int previousPrice = currentPrice;
        // Health indexes the price table, clamped to its last entry: with three tiers and health
        // 5, the price is the third tier.
        currentPrice = TweakableData.Instance.healHeartPriceTiers[Mathf.Min((int)Lemmy.Instance.healthLogic.Health, TweakableData.Instance.healHeartPriceTiers.Length - 1)];

        // Counts as full when health equals MaxHealth or reaches past the table, for example
        // health 3 with three tiers.
        bool healthIsMax = ((int)Lemmy.Instance.healthLogic.Health == Lemmy.Instance.healthLogic.MaxHealth) || ((int)Lemmy.Instance.healthLogic.Health >= TweakableData.Instance.healHeartPriceTiers.Length);

        // A highlight with duration -1 is open-ended; only such a highlight is stopped once health
        // rises above 1, so a timed highlight keeps running.
        if (Lemmy.Instance.healthLogic.Health <= 1)
        {
            if (!Highlight.IsHighlighted)
            {
                Highlight.StartHighlight(-1);
            }
        }
        else if (Highlight.IsHighlighted && Highlight.HighlightDuration == -1)
        {
            Highlight.StopHighlight();
        }


        if (healthIsMax)
        {
            // Collider, button state and label change only on the transition, not every frame.
            if(GetComponent<Collider>().enabled)
            {
                GetComponent<Collider>().enabled = false;
                button.SetState(UIButtonColor.State.Disabled, true);
                priceLabel.text = "-";
            }

        }
        else
        {
            if (!GetComponent<Collider>().enabled)
            {
                GetComponent<Collider>().enabled = true;
                button.SetState(UIButtonColor.State.Normal, true);
                priceLabel.text = currentPrice.ToString();
            }

            if (previousPrice != currentPrice)
            {
                priceLabel.text = currentPrice.ToString();
            }
        }
	}

    private void OnClick()
    {
        if(Lemmy.Instance != null && Lemmy.Instance.healthLogic != null && Lemmy.Instance.healthLogic.Health < Lemmy.Instance.healthLogic.MaxHealth)
        {
            // The coin check comes before Debit, whose amount is taken as uint.
            if(IdentityHandler.Vault.Coins >= currentPrice)
            {
                IdentityHandler.Vault.Debit("Heal", (uint)currentPrice);
                if(parentPanel != null)
                {
                    parentPanel.UpdateWidgets();
                }
                Lemmy.Instance.healthLogic.Heal(1);
                MonoSingleton<SessionHandler>.Instance.SaveGame.HasHealedInShop = true;
            }
            else
            {
                MessageSystem.Send(new OpenBuyGold());
            }
        }

        if (parentPanel != null)
        {
            parentPanel.UpdateWidgets();
        }
    }
}
