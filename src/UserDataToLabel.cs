/*
 * Writes selected pieces of player data into a label. The text is rebuilt on enable, on every
 * vault change and on every frame.
 */
using System.Globalization;
using ElvaRen.Framework;
using static ElvaRen.Messages.CommerceMessages;
using UnityEngine;
using ElvaRen.Tentacles2Touch;

public class UserDataToLabel : MonoBehaviour
{
    public UILabel label;

    public bool getName;
    public bool getScore;
    public bool getGold;
    public bool getHighscore;

    private void Awake()
    {
        // The label is always taken from this GameObject, replacing any label assigned in the
        // Inspector.
        this.label = gameObject.GetComponent<UILabel>();
        this.Register<VaultChanged>(this.OnVaultChanged);
    }

    private void OnVaultChanged(VaultChanged message)
    {
        this.OnPanelUpdate();
    }

    private void OnEnable()
    {
        this.OnPanelUpdate();
    }

    private void OnPanelUpdate()
    {
        // Enabled parts are appended with no separator, in the order name, score, gold. The
        // highscore replaces the whole text instead of being appended.
        label.text = string.Empty;

        if (getName)
        {
            label.text += IdentityHandler.Instance.Me;
        }

        if (getScore)
        {
            label.text += SessionHandler.GameSession.RippedEyes;
        }

        if (getGold)
        {
            label.text += IdentityHandler.Vault.Coins;
        }

        if (getHighscore)
        {
            label.text = SessionHandler.Instance.SaveGame.Highscore.ToString(CultureInfo.InvariantCulture);
        }
    }

    void Update()
    {
        this.OnPanelUpdate();
    }
}
