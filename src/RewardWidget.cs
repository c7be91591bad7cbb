/*
 * Fills a reward card: name and description labels, one rarity badge and one category-specific
 * sub-widget. UpdateWidget hides every badge and sub-widget first, then shows the one matching the
 * reward and passes the reward on to it. A tap on the collect button is sent on as a generic input
 * message.
 */
using System;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using UnityEngine;

  public class RewardWidget : MonoBehaviour
  {
    public UILabel RewardName;
    public UILabel RewardShortDescription;
    public UILabel RewardLongDescription;

    [SerializeField]
    private RewardWidgetType _gearWidget;
    [SerializeField]
    private RewardWidgetType _hammerWidget;
    [SerializeField]
    private RewardWidgetType _goldWidget;
    [SerializeField]
    private RewardWidgetType _ammoWidget;
    [SerializeField]
    private RewardWidgetType _tokenWidget;

    [SerializeField]
    private GameObject _rarityBronze;
    [SerializeField]
    private GameObject _raritySilver;
    [SerializeField]
    private GameObject _rarityGold;

    [SerializeField]
    private UIButton _tapToCollectButton;

    void Awake()
    {
      if (_tapToCollectButton != null)
      {
        // Wired only when a button is assigned.
        EventDelegate.Add(_tapToCollectButton.onClick, OnTap);
      }
    }

    void OnTap()
    {
      MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.InputMessages.AnyInput());
    }

    /// <summary>
    /// Update widget based on reward type.
    /// </summary>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    public void UpdateWidget(BaseReward reward)
    {
      // A null reward leaves the card as it was.
      if (reward == null)
      {
        return;
      }

      // Each label keeps its old text when the reward's localized string is null.
      if (RewardName != null && reward.RewardNameL != null)
      {
        RewardName.text = reward.RewardNameL;
      }
      if (RewardShortDescription != null && reward.ShortDescriptionL != null)
      {
        RewardShortDescription.text = reward.ShortDescriptionL;
      }
      if (RewardLongDescription != null && reward.LongDescriptionL != null)
      {
        RewardLongDescription.text = reward.LongDescriptionL;
      }

      // These three badges are used without a null check, so each must be assigned.
      _rarityBronze.SetActive(false);
      _raritySilver.SetActive(false);
      _rarityGold.SetActive(false);

      // Rarity is bucketed at the halves: 3.8 shows gold, 3.0 silver, 2.0 bronze, and 1.5 or below
      // no badge.
      float rarity = reward.Rarity;
      if (rarity > 3.5f)
      {
        _rarityGold.SetActive(true);
      }
      else if (rarity > 2.5f)
      {
        _raritySilver.SetActive(true);
      }
      else if (rarity > 1.5f)
      {
        _rarityBronze.SetActive(true);
      }

      // Unity object truthiness: an unassigned or destroyed widget is skipped.
      if (_hammerWidget)
      {
        _hammerWidget.gameObject.SetActive(false);
      }
      if (_goldWidget)
      {
        _goldWidget.gameObject.SetActive(false);
      }
      if (_ammoWidget)
      {
        _ammoWidget.gameObject.SetActive(false);
      }
      if (_tokenWidget)
      {
        _tokenWidget.gameObject.SetActive(false);
      }
      if (_gearWidget)
      {
        _gearWidget.gameObject.SetActive(false);
      }

      RewardWidgetType curWidget = null;
      // Ammo packs and power resources share the ammo widget, and all four gear parts share the
      // gear widget; any other category throws after every widget has been hidden.
      switch (reward.AwardCategory)
      {
        case ItemCategory.Hammer:
          curWidget = _hammerWidget;
          break;
        case ItemCategory.Gold:
          curWidget = _goldWidget;
          break;
        case ItemCategory.AmmoPack:
        case ItemCategory.PowerResource:
          curWidget = _ammoWidget;
          break;
        case ItemCategory.ReviveToken:
          curWidget = _tokenWidget;
          break;
        case ItemCategory.Eye:
        case ItemCategory.Tentacle:
        case ItemCategory.Body:
        case ItemCategory.Trail:
          curWidget = _gearWidget;
          break;
        default:
          throw new ArgumentOutOfRangeException(reward.AwardCategory.ToString());
      }
      if (curWidget)
      {
        curWidget.gameObject.SetActive(true);
        curWidget.UpdateWidget(reward);
      }
    }
  }
