using UnityEngine;

namespace ElvaRen.Tentacles2Touch
{
/// <summary>
/// A single name and value row built by PlayerStatsController; both properties only write through
/// to their labels.
/// </summary>
public class PlayerStatsWidget : MonoBehaviour {
	/// <summary>
	/// The UILabel that displays the stat name.
	/// </summary>
	[SerializeField] private UILabel labelName;
	/// <summary>
	/// The UILabel that displays the stat value.
	/// </summary>
	[SerializeField] private UILabel labelStat;
	/// <summary>
	/// Sets the name of the stat.
	/// </summary>
	/// <value>The name of the stat.</value>
	public string StatName
	{
		set
		{
			labelName.text = value;
		}
	}
	/// <summary>
	/// Sets the stat value.
	/// </summary>
	/// <value>The stat value.</value>
	public string StatValue
	{
		set
		{
			labelStat.text = value;
		}
	}
}
}
