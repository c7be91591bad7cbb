/*
 * Fills a challenge card from a BaseChallenge: icon, name, description, progress text, coin reward
 * and progress-group visibility. Any unassigned UI reference is skipped. With setFromCurrentGlobal
 * set, Update redraws the card every frame from ChallengeHandler's current global challenge, so it
 * follows changes without messages.
 */
using UnityEngine;
using ElvaRen.Framework;



public class ChallengeWidget : MonoBehaviour 
{
    public UILabel nameLabel;
    public UILabel descriptionLabel;
    public UILabel progressLabel;
    public UILabel rewardLabel;
    public GameObject progressGroup;
    public UISprite icon;
    /// <summary>
    /// When true, the widget refreshes each frame; a null current challenge leaves it unchanged.
    /// </summary>
    public bool setFromCurrentGlobal;

    public void UpdateWidget( BaseChallenge challenge )
    {
        // A null challenge returns at once, leaving every label and the icon as they were.
        if (challenge == null) return;
            

        if( challenge.icon != null && icon != null )
        {
            icon.spriteName =  challenge.icon.SpriteName;
            icon.atlas = challenge.icon.Atlas;
            icon.color = challenge.icon.Color;
        }

        if( nameLabel != null )
        {
            nameLabel.text = challenge.challengeName.Text;
        }

        if( progressLabel != null )
        {
            progressLabel.text = challenge.GetProgressString();
        }

        if (descriptionLabel != null)
        {
            descriptionLabel.text = challenge.GetDescriptionString();
        }

        if (rewardLabel != null)
        {
            // Only the coin part of the reward is shown; for example, a reward of 50 coins reads
            // "+50".
            rewardLabel.text = "+" + challenge.reward.coins.ToString();
        }

        if (progressGroup != null)
        {
            if (!challenge.ShowChallengeProgress)
            {
                progressGroup.SetActive(false);
            }
            else
            {
                progressGroup.SetActive(true);
            }
        }
    }



    void Update()
    {
        if (setFromCurrentGlobal)
        {
            UpdateWidget(ChallengeHandler.CurrentGlobalChallenge);
        }
    }
}
