using UnityEngine;
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;

/// <summary>
/// Shows a LocalizedString on the UILabel beside it, formatted with the format strings when there
/// are any, and shows it again when another language is loaded.
/// </summary>
public class UILocalizeLabel : MonoBehaviour
{
	public LocalizedString localizedString;
	public UILabel label;

	private object[] formatStrings;

	void Awake()
	{
		if (label == null)
		{
			label = GetComponent<UILabel>();
		}
		MessageSystem.Register<LocalizationMessages.NewLanguageLoaded>(message => Refresh(), this);
	}

	void Start()
	{
		Refresh();
	}

	public void SetLocalizedString(LocalizedString localizedString)
	{
		this.localizedString = localizedString;
		Refresh();
	}

	public void SetFormatStrings(params object[] formatStrings)
	{
		this.formatStrings = formatStrings;
		Refresh();
	}

	private void Refresh()
	{
		if (localizedString == null)
		{
			return;
		}
		string text = localizedString.Text;
		if (formatStrings != null && formatStrings.Length > 0)
		{
			text = string.Format(text, formatStrings);
		}
		label.text = text;
	}
}
