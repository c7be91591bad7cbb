/*
 * Shows the item type's price with invariant formatting. It refreshes on enable, on panel updates,
 * and optionally every frame.
 */
using System.Globalization;
using ElvaRen.Framework;
using UnityEngine;

public class ItemTypePriceToLabel : MonoBehaviour 
{
    public UILabel label;
    public bool updateEveryFrame = false;
    public ItemType ItemType;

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
        label.text = ItemType.Price.ToString(CultureInfo.InvariantCulture);
    }

    void Update ()
    {
        if (updateEveryFrame) 
            SetLabel ();
    }
}
