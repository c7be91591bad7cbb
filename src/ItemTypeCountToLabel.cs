/*
 * Shows how many of one item type the vault holds, looked up by its BrainCloudKey and written with
 * invariant formatting. The label refreshes on enable, on panel updates, on vault change messages,
 * and optionally every frame.
 */
using System.Globalization;
using ElvaRen.Framework;
using UnityEngine;
using static ElvaRen.Messages.CommerceMessages;

public class ItemTypeCountToLabel : MonoBehaviour 
{
    public UILabel label;
    public bool updateEveryFrame = false;
    public ItemType ItemType;

    void Start ()
    {
        // The subscription is tied to this object; OnEnable has already filled the initial value.
        MessageSystem.Register<VaultChanged>(VaultChanged, gameObject);
    }

    void VaultChanged(VaultChanged message)
    {
        SetLabel();
    }

    void OnEnable()
    {
        SetLabel();
    }

    void OnPanelUpdate()
    {
        SetLabel();
    }

    void SetLabel ()
    {
        label.text = IdentityHandler.Vault.Count(ItemType.BrainCloudKey).ToString(CultureInfo.InvariantCulture);
    }

    void Update ()
    {
        if (updateEveryFrame) 
            SetLabel ();
    }
}
