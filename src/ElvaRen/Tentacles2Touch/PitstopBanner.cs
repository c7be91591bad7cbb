/*
 * Each time the banner is enabled, its two labels are filled from the current sprint tier. If no
 * session is loaded yet, the labels keep their previous text.
 */
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using UnityEngine;

namespace ElvaRen.Tentacles2Touch
{
	public class PitstopBanner : MonoBehaviour
	{
		public UILabel SleepCycleLabel;
		public UILabel TierNameLabel;

		void OnEnable()
		{
			if (!SessionHandler.IsLoaded)
				return;

			var tier = SprintTier.CurrentTier;

			SleepCycleLabel.text = tier.TierNameAndNumber;
			TierNameLabel.text = tier.Name;
		}
	}
}
