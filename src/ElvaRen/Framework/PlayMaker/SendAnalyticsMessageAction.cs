/*
 * Sends analytics messages when the state is entered, each gated by its own flag: a menu-shown
 * message carrying the chosen menu type, and an upsell-presented message. Showing the
 * ZoomAndEnhance menu also requests an interstitial from the handler.
 */
using HutongGames.PlayMaker;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.Analytics;

namespace ElvaRen.Framework.PlayMaker
{
	[ActionCategory("ElvaRen")]
	public class SendAnalyticsMessageAction : FsmStateAction
	{
		public FsmBool SendOpenWindow;
		public FsmBool SendUpsellPresented;
		public MenuShown.MenuType MenuType;
		
		public override void Reset()
		{
			SendOpenWindow = null;
			SendUpsellPresented = null;
		}

		public override void OnEnter()
		{
			if(SendOpenWindow.Value)
			{
				MessageSystem.Send(new MenuShown(MenuType), null);

				if(MenuType == MenuShown.MenuType.ZoomAndEnhance)
				{
					// The completion callback ignores its status, so the action finishes without
					// waiting for the interstitial.
					MonoSingleton<FyberHandler>.Instance.ShowInterstitial((status) => {});
				}
			}
			if(SendUpsellPresented.Value)
			{
				MessageSystem.Send(new UpsellPresented(), null);
			}

			Finish();
		}

	}
}
