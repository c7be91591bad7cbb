/*
 * Writes the player's own name into the label on enable and on panel updates.
 */
using UnityEngine;
using ElvaRen.Framework;

public class NameToLabel : MonoBehaviour
{
    public UILabel label;

	void OnEnable () 
	{
        SetLabel();
	}

    void OnPanelUpdate()
    {
        SetLabel();
    }

    void SetLabel()
    {
        label.text = IdentityHandler.Instance.Me.Name;
    }
}
