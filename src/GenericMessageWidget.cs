/*
 * Shows a localized message's text in a label and does nothing when no label is set.
 */
using UnityEngine;
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;

public class GenericMessageWidget : MonoBehaviour 
{
	public UILabel	messageLabel;

	public void UpdateWidget(LocalizedString message)
	{
		if(messageLabel != null)
		{
			messageLabel.text = message.Text;
		}
	}

}
