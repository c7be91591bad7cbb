/*
 * Holds tuning values for ads and the cross-platform promotion dialog.
 * CrossPlatformPromotionHandler loads the asset named AdSettings from Resources and reads the
 * promotion fields on each pitstop.
 */
using Assets.Code.Tentacles2Touch.Advertising;
using UnityEngine;

namespace Assets.Code.Tentacles2Touch.Advertising
{
	public class AdSettings : ScriptableObject
	{
		/// <summary>
		/// Compared for equality with the handler's count of qualifying pitstops, so 3 shows the
		/// dialog on the third one.
		/// </summary>
		public int ShowCrossPlatformAfterPitstop;
		public bool AlwaysShowCrossPlatformWarning;
		public int AdStartingPitstop = 2;
		public int PitstopsBetweenAds = 1;
		public float SecondsDelayBeforeShowingAd = 0.5f;
		public ElvaRen.Framework.Localization.LocalizedString CrossPlatformInfoTitle;
		public ElvaRen.Framework.Localization.LocalizedString CrossPlatformInfoText_Windows;
		public ElvaRen.Framework.Localization.LocalizedString CrossPlatformInfoText_WindowsPhone;
		public ElvaRen.Framework.Localization.LocalizedString CrossPlatformInfoButton;
		public float ShowAdForSeconds;
	}
}
