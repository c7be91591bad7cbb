/*
 * On enable, writes the unlocked gamer score to the label in the current culture's format, but
 * only once achievements have loaded.
 */
using UnityEngine;
using System.Globalization;
using ElvaRen.Framework;

public class GamerScoreToLabel : MonoBehaviour 
{

	[SerializeField] private UILabel _label;

	void OnEnable () 
	{
		if(AchievementsHandler.IsAchievementsLoaded)
		{
			UpdateLabel();
		}
	}

	void UpdateLabel()
	{
		_label.text = ElvaRen.Framework.MonoRSCSingleton<AchievementsHandler, AchievementsHandler.Creator>.Instance.GetUnlockedGamerScore().ToString(CultureInfo.CurrentCulture);
	}

}
