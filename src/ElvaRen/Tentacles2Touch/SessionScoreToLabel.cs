/*
 * Keeps the in-run score display and its panels in step with the current sprint tier and the
 * session's ripped-eye count. SetLabel does all the work and is rerun on enable, on tier, pit-stop
 * and spawn messages, and, when updateEveryFrame is set, from Update whenever the count changes.
 * With no tier or an infinite tier only the centred count shows; a finite tier shows count, slash
 * and target, and opens the shop panel once the target is met.
 */
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using UnityEngine;


namespace ElvaRen.Tentacles2Touch
{
  public class SessionScoreToLabel : MonoBehaviour
  {
    [SerializeField]
    private GameObject slash;

    [SerializeField]
    private UILabel scoreLabel;
    
    [SerializeField]
    private UILabel scoreLabelCenter;

    [SerializeField]
    private UILabel scoreToReachLabel;

    [SerializeField]
    private bool updateEveryFrame;

    [SerializeField]
    private UISlider tierProgress;

    [SerializeField]
    private AnimatedPanel NewPersonalBestPanel;

    [SerializeField]
    private AnimatedPanel reachTheShopPanel;

    [SerializeField]
    private AnimatedPanel ScorePanel;

    [SerializeField]
    private RealTimeAnimation gainAnimator;

    [SerializeField]
    private AnimationClip gainAnimation;

    [SerializeField]
    private UISprite tierMainColorSprite;

    [SerializeField]
    private UISprite tierSecondaryColorSprite;

    void Start()
    {
      MessageSystem.Register<ExitPitStop>(OnExitPitstop);
      MessageSystem.Register<NewTierReached>(NewTierReached);
      MessageSystem.Register<LemmySpawned>(OnLemmySpawned);
      
      // Both panels start closed without animation, whatever state they were saved in.
      if (reachTheShopPanel != null){reachTheShopPanel.CloseImmidiate();}
      if (NewPersonalBestPanel != null) { NewPersonalBestPanel.CloseImmidiate(); }
    }

    void OnEnable()
    {
      SetLabel();
    }

    void OnPanelUpdate()
    {
      SetLabel();
    }

    /// <summary>
    /// SetLabel runs first, so the Close that follows overrides any shop panel it has just opened.
    /// </summary>
    void NewTierReached(NewTierReached message)
    {
      SetLabel();
      if (reachTheShopPanel != null){reachTheShopPanel.Close();}
    }

    void OnExitPitstop(ExitPitStop message)
    {
      SetLabel();
      // Same order as for a new tier, but the close skips the animation.
      if (reachTheShopPanel != null){reachTheShopPanel.CloseImmidiate();}
    }

    void OnLemmySpawned(LemmySpawned message)
    {
      SetLabel();
      if (reachTheShopPanel != null){reachTheShopPanel.CloseImmidiate();}
    }

    void SetLabel()
    {
      var theTier = SprintTier.CurrentTier;
      
      if(theTier == null){
        if(reachTheShopPanel.IsOpen){
          reachTheShopPanel.Close();
        }
        
        slash.gameObject.SetActive(false);
        scoreToReachLabel.gameObject.SetActive(false);
        scoreLabel.gameObject.SetActive(false);
        scoreLabelCenter.gameObject.SetActive(true);
        scoreLabelCenter.text = SessionHandler.GameSession.RippedEyes.ToString();
      } else {
        
        if (NewPersonalBestPanel != null)
        {
          // A new best is announced only once the saved stats hold at least one death; otherwise
          // the panel object is deactivated rather than closed with animation.
          if(SessionHandler.GameSession.RippedEyes > SessionHandler.Instance.SaveGame.Highscore && SessionHandler.Instance.SaveGame.PlayerStats.TotalDeaths > 0)
          {
            NewPersonalBestPanel.Open();
          }
          else
          {
            NewPersonalBestPanel.gameObject.SetActive(false);
          }
        }

        if (reachTheShopPanel != null) {
          if(!SprintTier.CurrentTier.IsInfinite && SessionHandler.GameSession.RippedEyes >= SprintTier.CurrentTier.RequiredEyesToComplete) {
            // Guards against restarting an open or opening panel; tier colours are applied only on
            // this opening step, not on later refreshes.
            if (!reachTheShopPanel.IsOpen && !reachTheShopPanel.IsOpening)
            {
              reachTheShopPanel.Open();
              if (tierMainColorSprite != null)
              {
                tierMainColorSprite.color = theTier.MainColor;
              }

              if (tierSecondaryColorSprite != null)
              {
                tierSecondaryColorSprite.color = theTier.SecondaryColor;
              }
            }
          }
          else
          {
            if (!reachTheShopPanel.IsClosed && !reachTheShopPanel.IsClosing)
            {
              reachTheShopPanel.Close();
            }
          }
        }

        if (tierProgress != null)
        {
          tierProgress.value = theTier.TierProgress;
        }

        // Infinite tiers have no target, so they use the same single centred count as the no-tier
        // case.
        if(theTier.IsInfinite){
          slash.gameObject.SetActive(false);
          scoreToReachLabel.gameObject.SetActive(false);
          scoreLabel.gameObject.SetActive(false);
          scoreLabelCenter.gameObject.SetActive(true);
          scoreLabelCenter.text = SessionHandler.GameSession.RippedEyes.ToString();
        } else {
          slash.gameObject.SetActive(true);
          scoreToReachLabel.gameObject.SetActive(true);
          scoreLabel.gameObject.SetActive(true);
          scoreLabelCenter.gameObject.SetActive(false);
          scoreToReachLabel.text = theTier.RequiredEyesToCompleteString;
          scoreLabel.text = SessionHandler.GameSession.RippedEyes.ToString();
        }
      }
    }

    private int lastScore;

    void Update()
    {
      // lastScore starts at 0, so the first polled frame with a nonzero count counts as a change.
      if (updateEveryFrame)
      {
        int theScore = SessionHandler.GameSession.RippedEyes;
        if (lastScore != theScore)
        {
          SetLabel();

          // The gain clip plays only when the score panel is already open; a closed panel is
          // opened instead, so the first gain opens it and later gains animate.
          if (ScorePanel.IsOpen && gainAnimator != null)
          {
            gainAnimator.PlayClip(gainAnimation);
          }

          if (ScorePanel.IsClosed)
          {
            ScorePanel.Open();
          }
        }
        lastScore = theScore;
      }
    }

  }
}
