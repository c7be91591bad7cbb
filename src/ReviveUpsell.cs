/*
 * Chooses the revive upsell text when enabled: an almost-finished-layer message wins, then an
 * almost-new-highscore message, and with neither the message panel is hidden.
 */
using System.Globalization;
using ElvaRen.Tentacles2Touch;
using UnityEngine;

public class ReviveUpsell : MonoBehaviour
{
  public UILabel UpsellLabel;
  public GameObject MessagePanel;
  public ElvaRen.Framework.Localization.LocalizedString AlmostFinishedLayerUpsellPlural;
  public ElvaRen.Framework.Localization.LocalizedString AlmostFinishedLayerUpsellSingle;
  public ElvaRen.Framework.Localization.LocalizedString GetToSafetyUpsell;
  public ElvaRen.Framework.Localization.LocalizedString AlmostNewHighscoreUpsellPlural;
  public ElvaRen.Framework.Localization.LocalizedString AlmostNewHighscoreUpsellSingle;

	void Start () {
	
	}
	private void OnEnable()
	{
	  if (AlmostFinishedLayerCheck())
	  {
	    return;
	  }

    if (AlmostNewHighscoreCheck())
    {
      return;
    }

	  MessagePanel.SetActive(false);
  }

  private bool AlmostFinishedLayerCheck()
  {
    int eyesLeft = SprintTier.CurrentTier.EyesLeftInTier;
    // Check for "Almost Done!"
    if (eyesLeft < (SprintTier.CurrentTier.EyesInTier / 4))
    {
      if (eyesLeft <= 0)
      {
        UpsellLabel.text = GetToSafetyUpsell.Text;
      }
      else if (eyesLeft == 1)
      {
        UpsellLabel.text = AlmostFinishedLayerUpsellSingle.Text;
      }
      else
      {
        UpsellLabel.text = string.Format(AlmostFinishedLayerUpsellPlural.Text, eyesLeft.ToString(CultureInfo.InvariantCulture));
      }
      MessagePanel.SetActive(true);
      return true;
    }
    return false;
  }

  private bool AlmostNewHighscoreCheck()
  {
    int highscore = SessionHandler.Instance.SaveGame.Highscore;
    int ourScore = SessionHandler.GameSession.RippedEyes;
    // The +1 counts the eyes needed to beat, not tie, the highscore: highscore 50 and score 45
    // give 6. Only scores above 25 with a difference of 1 to 9 qualify, and a score equal to the
    // highscore gives 1 and the single text.
    int difference = highscore - ourScore + 1;
    if (ourScore > 25 && difference < 10 && difference > 0)
    {
      if (difference == 1)
      {
        UpsellLabel.text = AlmostNewHighscoreUpsellSingle.Text;
      }
      else
      {
        UpsellLabel.text = string.Format(AlmostNewHighscoreUpsellPlural.Text, difference.ToString(CultureInfo.InvariantCulture));
      }
      MessagePanel.SetActive(true);
      return true;
    }
    return false;
  }
}
