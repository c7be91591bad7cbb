using System;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using FyberPlugin;
using UnityEngine;
using Xunit;
using static ElvaRen.Messages.Tentacles2Touch.UIMessages;

namespace Game.Tests
{
	/// <summary>
	/// Ads, store and analytics against their stand-ins: no ad and no store unless the test sets one.
	/// </summary>
	public class AdsTests : IDisposable
	{
		public AdsTests()
		{
			TestWorld.Reset();
			IdentityHandler.Vault.Reset();
		}

		public void Dispose()
		{
			FyberCallback.AdFinish = null;
		}

		static void Frames(float seconds)
		{
			for (float t = 0f; t < seconds; t += 0.1f)
			{
				EngineLoop.Frame(0.1f);
			}
		}

		[Fact]
		public void SponsoredRunPaysOnceAndOnlyForAFinishedAd()
		{
			SessionHandler.SprintSession.Gold = 100;
			SessionHandler.Instance.BeforePrePitstop();
			var panel = new GameObject("DoubleYourEarnings");
			panel.SetActive(false);
			WatchAddWidget widget = panel.AddComponent<WatchAddWidget>();
			widget.sponsorshipSize = panel.AddComponent<UILabel>();
			widget.watchAdd = new GameObject("Watch").AddComponent<UIButton>();
			widget.skipAdd = new GameObject("Skip").AddComponent<UIButton>();
			widget.coinBling = new UIBlingData();
			panel.SetActive(true);
			ShowInfoDialouge? said = null;
			MessageSystem.Register<ShowInfoDialouge>(message => said = message, panel);

			widget.UpdateWidget();
			widget.watchAdd.SendMessage("OnClick");
			Assert.Equal("No ad could be shown, so there is no reward this time.", said.Value.Message.Text);
			Assert.Equal(100, IdentityHandler.Vault.Coins);

			FyberCallback.AdFinish = AdStatus.OK;
			Frames(2.5f);
			widget.UpdateWidget();
			Assert.Equal("100", widget.sponsorshipSize.text);
			widget.watchAdd.SendMessage("OnClick");
			widget.watchAdd.SendMessage("OnClick");
			Assert.Equal(200, IdentityHandler.Vault.Coins);
		}
	}
}
