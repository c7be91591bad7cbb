/*
 * Drives one power-up's shop button: it shows the owned count and the price, buys with coins on
 * click, and swaps between locked and unlocked views. Awake hooks the click and registers for
 * vault-change and unlock messages. OnEnable decides the lock state each time the object is
 * enabled. An unlock spans two messages: UnlockPower hides the locked view, and PowerUnlocked
 * later shows the unlocked view and refreshes the labels.
 */
using UnityEngine;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.UIMessages;
using static ElvaRen.Messages.CommerceMessages;
using static ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using static ElvaRen.Messages.Tentacles2Touch.PowerMessages;



public class BuyPowerup : MonoBehaviour 
{
    [SerializeField]
    UIButton button;
    [SerializeField]
    ItemTypePowerResource powerResource;
    [SerializeField]
    UILabel countLabel;
    [SerializeField]
    UILabel priceLabel;
    [SerializeField]
    UILabel unlockLabel;
    [SerializeField]
    GameObject unlocked;
    [SerializeField]
    GameObject locked;


    /// <summary>
    /// The resource's BrainCloudKey is the key for both the item library lookup and the vault
    /// count.
    /// </summary>
    public string ItemKey
    {
        get
        {
            return powerResource.BrainCloudKey;
        }
    }

    void Awake()
    {
        button.GetComponent<UIButtonDelegate>().onClick += new System.Action<UIButtonDelegate>(OnClick);
        UpdateButtonState();
        MessageSystem.Register<VaultChanged>(OnVaultChanged, gameObject);
		MessageSystem.Register<UnlockPower>(UnlockPower, gameObject);
		MessageSystem.Register<PowerUnlocked>(OnPowerUnlocked, gameObject);
        // Shows the number of eyes needed to unlock, as a plain integer.
        unlockLabel.text = powerResource.RequiresEyes.ToString();
    }

	void OnEnable()
	{
        // Until a save game exists and all UI panels are loaded, both views are left as they were.
        if (SessionHandler.Instance.SaveGame != null && UIController.AllPanelsLoaded)
		{
			//not unlocked
			if(!powerResource.IsUnlocked())
			{
				if( SessionHandler.GameSession.RippedEyes >= powerResource.RequiresEyes)
				{
					// With enough ripped eyes, this sends the unlock message instead of toggling
					// views here; the handlers below switch the views.
					MessageSystem.Send<UnlockPower>(new UnlockPower(powerResource));
				}
				else
				{
					//unlock state
					unlocked.SetActive(false);
					locked.SetActive(true);
				}
			}
			//unlocked
			else 
			{
				//unlocked
				unlocked.SetActive(true);
				locked.SetActive(false);
				UpdateButtonState();
			}
		}
    }

	void UnlockPower(UnlockPower message)
	{
		if(message.Power == powerResource)
		{
			locked.SetActive(false);
		}
	}

	void OnPowerUnlocked(PowerUnlocked message)
	{
		if(message.Power == powerResource)
		{
			unlocked.SetActive(true);
			UpdateButtonState();
		}
	}

    void OnClick(UIButtonDelegate buttonDelegate)
    {
        ItemType type = ItemLibrary.Item<ItemType>(ItemKey);
        if (type != null)
        {
            // A price equal to the coin balance still buys; a higher price opens the buy-gold
            // panel instead.
            if (type.Price <= IdentityHandler.Vault.Coins)
            {
                IdentityHandler.Vault.Buy(type);
            }
            else
            {
                MessageSystem.Send(new OpenBuyGold());
            }
        }
    }

    void OnVaultChanged(VaultChanged message)
    {
        UpdateButtonState();
    }

    void OnPanelUpdate()
    {
        UpdateButtonState();
    }

    void UpdateButtonState()
    {

        ItemType type = ItemLibrary.Item<ItemType>(ItemKey);
        if (type != null)
        {
            if (countLabel)
            {
                countLabel.text = IdentityHandler.Vault.Count(ItemKey).ToString();
            }
            if (priceLabel)
            {
                priceLabel.text = type.Price.ToString();
            }
        }
        else
        {
            // An unknown key disables the button's collider so clicks stop reaching it, and both
            // labels read 0.
            button.GetComponent<Collider>().enabled = false;
            if (countLabel)
            {
                countLabel.text = "0";
            }
            if (priceLabel)
            {
                priceLabel.text = "0";
            }
        }
    }
    
}
