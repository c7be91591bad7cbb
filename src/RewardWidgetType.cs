/*
 * Base reward widget: copies the reward's icon onto its sprite and resizes it pixel-perfect,
 * leaving it unchanged when reward, sprite or icon is null.
 */
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using UnityEngine;

  public class RewardWidgetType : MonoBehaviour
  {
    [SerializeField]
    private UISprite _rewardIcon;

    public virtual void UpdateWidget(BaseReward reward)
    {
      if (reward == null)
      {
        return;
      }
      if (_rewardIcon != null && reward.Icon != null)
      {
        reward.Icon.SetOnSprite(_rewardIcon);
        _rewardIcon.MakePixelPerfect();
      }
    }

  }
