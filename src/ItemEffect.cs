using ElvaRen.Framework.Localization;
using UnityEngine;

/// <summary>
/// One change an item makes to a settings class: its values are added onto the settings, and a
/// bool that is set switches the setting on.
/// </summary>
public abstract class ItemEffect : ScriptableObject
{
	[SerializeField]
	private LocalizedString _description;

	public string Description
	{
		get
		{
			return _description.Text;
		}
	}

	/// <summary>
	/// Adds this effect onto the manager's current settings.
	/// </summary>
	public abstract void Apply(ItemEffectManager manager);

	/// <summary>
	/// The effect's main value as text: the first of its values that is not zero.
	/// </summary>
	public abstract string GetDefaultEffectValue();

	protected static string FirstValue(params float[] values)
	{
		foreach (float value in values)
		{
			if (value != 0f)
			{
				return value.ToString();
			}
		}
		return string.Empty;
	}
}
