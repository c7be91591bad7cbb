/*
 * Card for one consumable: name, description, price and owned-count labels are filled from the
 * item library and the vault. A non-empty keyName initializes it in Awake, and after
 * initialization every enable refreshes it so the count stays current.
 */
using System;
using System.Linq;
using ElvaRen.Framework;
using UnityEngine;

  public class ShowPowerup : MonoBehaviour
  {
    public string keyName;

    public UILabel amount;
    public UILabel powerName;
    public UILabel desc;
    public UILabel price;
    public UISprite icon;

    private bool isInit = false;
    private string _consumableId;

    /// <summary>
    /// Setting the id here does not refresh the labels; Initialize does.
    /// </summary>
    public string consumableId
    {
      get { return _consumableId; }
      set { _consumableId = value; }
    }


    void Awake()
    {
      if (!String.IsNullOrEmpty(keyName))
      {
        Initialize(keyName);
      }
    }

    /// <summary>
    /// Initialize the card with the selected consumable.
    /// </summary>
    /// <param name="consumableKey">Consumable key.</param>
    public void Initialize(string consumableKey)
    {
      _consumableId = consumableKey;
      OnPanelUpdate();
      isInit = true;
    }

    /// <summary>
    /// Raises the enable event.
    /// </summary>
    void OnEnable()
    {
      if (isInit)
      {
        OnPanelUpdate();
      }
    }

    /// <summary>
    /// Update function for the UI.
    /// </summary>
    void OnPanelUpdate()
    {
      // An unset id, or one the library does not know, leaves the labels untouched; each label is
      // optional.
      if (_consumableId == null)
        return;

      var type = ItemLibrary.Item<ItemType>(_consumableId);

      if (type == null)
        return;

      if (powerName != null)
        powerName.text = type.name;

      if (desc != null)
      {
        desc.text = type.Description;
      }

      if (price != null)
      {
        price.text = type.Price.ToString();
      }

      if (amount != null)
      {
        amount.text = IdentityHandler.Vault.Count(_consumableId).ToString();
      }
    }
  }
