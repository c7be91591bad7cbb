/*
 * Shows a cross-platform promotion dialog after a set number of pitstops. Awake loads AdSettings
 * from Resources and subscribes to EnterPitStop. Each qualifying pitstop bumps a counter, and when
 * the counter equals ShowCrossPlatformAfterPitstop the handler sends the dialog and drops its
 * subscription. Unless AlwaysShowCrossPlatformWarning is set, it also flags the platform save data
 * so that later sessions skip the dialog.
 */
using Assets.Code.Tentacles2Touch.Advertising;
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using static ElvaRen.Messages.Tentacles2Touch.UIMessages;
using UnityEngine;

namespace Assets.Code.Tentacles2Touch.Advertising
{
	public class CrossPlatformPromotionHandler : MonoSingleton<CrossPlatformPromotionHandler>
	{
		public AdSettings _settings;
		int _pitstopsEntered;

		protected override void Awake()
		{
			base.Awake();
			// Overwrites any value assigned in the inspector with the Resources asset.
			_settings = Resources.Load<AdSettings>("AdSettings");
			OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(gameObject);
			MessageSystem.Register<EnterPitStop>(EnterPitstop, gameObject);
		}

		void EnterPitstop(EnterPitStop obj)
		{			
			// Don't show message if they already have both verisons.
			if(MonoSingleton<SessionHandler>.Instance.SaveGame.PlatformData.Count == 2) return;
			// Don't show message if this is the first pitstop (so tutorial dialogue are not blocked).
			if(!MonoSingleton<SessionHandler>.Instance.SaveGame.HasBeenInPitstop) return;

			if (_settings.AlwaysShowCrossPlatformWarning == false)
			{
				PlatformSaveData data = MonoSingleton<SessionHandler>.Instance.SaveGame.GetPlatformSaveData();
				if (data.HasShownCrossPromotion)
				{
					return;
				}
			}

			// Only pitstops that pass the checks above are counted. A threshold of 0 or less is
			// never matched, because the first count is 1.
			_pitstopsEntered++;
			if (_pitstopsEntered == _settings.ShowCrossPlatformAfterPitstop)
			{
				LocalizedString text;
				if(Application.platform == RuntimePlatform.WP8Player)
					text = _settings.CrossPlatformInfoText_WindowsPhone;
				else
					text = _settings.CrossPlatformInfoText_Windows;
				
				MessageSystem.Send(new ShowInfoDialouge(_settings.CrossPlatformInfoTitle, text,
					 _settings.CrossPlatformInfoButton, null), null);

				// Unsubscribing means the dialog is sent at most once in this handler's lifetime,
				// even when the always-show setting is on.
				MessageSystem.UnRegister<EnterPitStop>(EnterPitstop);

				if (_settings.AlwaysShowCrossPlatformWarning == false)
					MonoSingleton<SessionHandler>.Instance.SaveGame.GetPlatformSaveData().HasShownCrossPromotion = true;

			}
		}

	}
}
