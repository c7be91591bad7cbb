/*
 * Drives the score multiplier HUD each frame. It compares the handler's multiplier with last
 * frame's value to update the label and play a gain or loss clip, and it maps the cooldown
 * fraction through a curve onto an animation and two sliders. An IncreaseMultiplier message
 * reopens the owning panel if it is closed.
 */
using UnityEngine;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.SessionMessages;

public class MultiplierHUD : MonoBehaviour 
{

    [SerializeField]
    private ScrubbingAnimation coolDownAnimation;

    [SerializeField]
    private UISlider sliderA; 

    [SerializeField]
    private UISlider sliderB;
    
    [SerializeField]
    private UILabel multiplierLabel;

    [SerializeField]
    private RealTimeAnimation gainAnimator;

    [SerializeField]
    private AnimationClip gainAnimation;

    [SerializeField]
    private RealTimeAnimation looseAnimator;
    
    [SerializeField]
    private AnimationClip looseAnimation;
    
    [SerializeField]
    private AnimationCurve coolDownCurve;

    [SerializeField]
    private AnimatedPanel owningPanel;

    [SerializeField]
    private UIGrid boniPanel;

    /// <summary>
    /// Starts at zero, so the first frame with a positive multiplier writes the label and plays the
    /// gain clip.
    /// </summary>
    private float lastScoreMultiplier;

    
    void Awake () 
    {
        MessageSystem.Register<IncreaseMultiplier>(IncreaseMultiplier, gameObject);
    }

    void OnDestroy()
    {
        MessageSystem.UnRegister<IncreaseMultiplier>(IncreaseMultiplier);
    }

    protected void Update () 
    {
        if(lastScoreMultiplier != ScoreMultiplierHandler.Instance.scoreMultiplier)
        {
            multiplierLabel.text = ScoreMultiplierHandler.Instance.scoreMultiplier.ToString();

            if (ScoreMultiplierHandler.Instance.scoreMultiplier > lastScoreMultiplier)
            {
                gainAnimator.PlayClip(gainAnimation);
            }
            else if (ScoreMultiplierHandler.Instance.scoreMultiplier < lastScoreMultiplier && looseAnimation != null)
            {
                looseAnimator.PlayClip(looseAnimation);
            }
        }

        lastScoreMultiplier = ScoreMultiplierHandler.Instance.scoreMultiplier;

        // The animation gets the curve value directly, while the sliders show its complement. For
        // example, a curve value of 0.25 sets both sliders to 0.75.
        float cooldown = coolDownCurve.Evaluate(ScoreMultiplierHandler.Instance.cooldownFraction);

        if (coolDownAnimation != null)
            coolDownAnimation.SetFraction(cooldown);

        if (sliderA != null)
            sliderA.value = 1f - cooldown;

        if (sliderB != null)
            sliderB.value = 1f - cooldown;
    }

    void IncreaseMultiplier(IncreaseMultiplier message)
    {
        if (owningPanel.IsClosed)
            owningPanel.Open();
    }
}
