/*
 * Gear reward widget: after the base icon update, shows exactly one of four part sprites matching
 * the reward's category. All four sprites must be assigned; a category other than eye, tentacle,
 * body or trail throws after all four are hidden.
 */
using System;
using UnityEngine;

  public class RewardWidgetTypeGear : RewardWidgetType
  {
    [SerializeField]
    private UISprite _body;
    [SerializeField]
    private UISprite _eye;
    [SerializeField]
    private UISprite _tentacles;
    [SerializeField]
    private UISprite _trail;

    public override void UpdateWidget(BaseReward reward)
    {
      // The base call handles null on its own, hence the second check here.
      base.UpdateWidget(reward);

      if (reward == null)
      {
        return;
      }

      _body.gameObject.SetActive(false);
      _eye.gameObject.SetActive(false);
      _tentacles.gameObject.SetActive(false);
      _trail.gameObject.SetActive(false);

      switch (reward.AwardCategory)
      {
        case ItemCategory.Eye:
          _eye.gameObject.SetActive(true);
          break;
        case ItemCategory.Tentacle:
          _tentacles.gameObject.SetActive(true);
          break;
        case ItemCategory.Body:
          _body.gameObject.SetActive(true);
          break;
        case ItemCategory.Trail:
          _trail.gameObject.SetActive(true);
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }
    }
  }
