/*
 * Exercises ad rewards, real-money gold purchases, VIP and no-ads ownership, telemetry events and
 * cross promotion. Each test builds scene objects in code, steps time with EngineLoop.Frame and
 * checks the vault, labels, messages and recorded analytics. xUnit makes a new instance for each
 * test, so the constructor's resets run before every test and Dispose runs after it. Ad outcomes
 * are arranged by setting FyberCallback.AdFinish before time passes. Store prices are arranged by
 * filling UnityPurchasing.StorePrices before the purchase handler is created.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Assets.Code.Tentacles2Touch.Advertising;
using ElvaRen.Framework;
using ElvaRen.Framework.PlayMaker;
using ElvaRen.Tentacles2Shared.PlayMaker.Actions;
using ElvaRen.Tentacles2Touch;
using FyberPlugin;
using HutongGames.PlayMaker;
using Tentacles2Shared.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static ElvaRen.Messages.CommerceMessages;
using static ElvaRen.Messages.Tentacles2Touch.Analytics;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using static ElvaRen.Messages.Tentacles2Touch.UIMessages;

namespace Game.Tests
{
	/// <summary>
	/// Ads, store and analytics against their stand-ins: no ad and no store unless the test sets one.
	/// </summary>
	public class AdsTests : IDisposable
	{
		/// <summary>
		/// Resetting the vault makes each test start at 0 coins, so every coin figure asserted
		/// below counts from zero.
		/// </summary>
		public AdsTests()
		{
			TestWorld.Reset();
			IdentityHandler.Vault.Reset();
		}

		/// <summary>
		/// The ad result and the store price table are static, so anything left set here would give
		/// a later test an ad or a price it never arranged.
		/// </summary>
		public void Dispose()
		{
			FyberCallback.AdFinish = null;
			UnityPurchasing.StorePrices.Clear();
		}

		/// <summary>
		/// A panel as a scene holds it, closed.
		/// </summary>
		static AnimatedPanel Panel(string name)
		{
			var go = new GameObject(name);
			// The object is made inactive before the component is added, so the component's Awake
			// and OnEnable wait until something activates it.
			go.SetActive(false);
			return go.AddComponent<AnimatedPanel>();
		}

		/// <summary>
		/// Steps 0.1 s frames until the accumulated time reaches seconds. Float rounding of the
		/// repeated 0.1 can make the count differ by one from seconds / 0.1.
		/// </summary>
		static void Frames(float seconds)
		{
			for (float t = 0f; t < seconds; t += 0.1f)
			{
				EngineLoop.Frame(0.1f);
			}
		}

		/// <summary>
		/// With no ad available, a click only raises an info dialog and pays nothing. Once an ad
		/// has finished and time has passed, the offer shows the sprint's 100 gold. Two quick
		/// clicks still add 100 only once (100 to 200), and the next pit stop's offer pays again
		/// (to 300).
		/// </summary>
		[Fact]
		public void SponsoredRunPaysOnceAndOnlyForAFinishedAd()
		{
			SessionHandler.SprintSession.Gold = 100;
			SessionHandler.Instance.BeforePrePitstop();
			// The widget's button, labels and bling are filled while the panel is inactive, so
			// they are already set when it first enables.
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

			// From here ads report OK. The 2.5 s of frames run before the widget is refreshed, so
			// the refreshed offer is one an ad can pay.
			FyberCallback.AdFinish = AdStatus.OK;
			Frames(2.5f);
			widget.UpdateWidget();
			Assert.Equal("100", widget.sponsorshipSize.text);
			widget.watchAdd.SendMessage("OnClick");
			// The second click comes right after the first and must not pay twice.
			widget.watchAdd.SendMessage("OnClick");
			Frames(0.5f);
			Assert.Equal(200, IdentityHandler.Vault.Coins);

			// The next pit stop offers the ad that was requested when this one finished.
			widget.UpdateWidget();
			widget.watchAdd.SendMessage("OnClick");
			Frames(0.5f);
			// 300 is the starting 100 plus 100 for each of the two finished ads.
			Assert.Equal(300, IdentityHandler.Vault.Coins);
		}

		/// <summary>
		/// Buying gold for real money with no completed payment reports false and leaves coins and
		/// ownership unchanged. The contacting-store panel opens and closes again for both a
		/// purchase and a restore. A price put into the store table reaches the shop's PlayMaker
		/// action once the purchase handler exists.
		/// </summary>
		[Fact]
		public void GoldForRealMoneyIsNotCreditedUnpaidAndTheStorePricesReachTheShop()
		{
			AnimatedPanel contacting = Panel("ContactingAppstore");
			int opened = 0;
			contacting.OpenStartEvent += () => opened++;
			var overlay = new GameObject("Appstore");
			overlay.SetActive(false);
			// The controller's panel is a private field, so it is set by reflection before the
			// overlay is activated.
			typeof(ContactingAppstoreController).GetField("_panel", BindingFlags.Instance | BindingFlags.NonPublic)
				.SetValue(overlay.AddComponent<ContactingAppstoreController>(), contacting);
			overlay.SetActive(true);
			ItemTypeGold gold = ItemLibrary.Item<ItemTypeGold>("Gold_1");
			var shop = new GameObject("GoldShop").AddComponent<PlayMakerFSM>();
			var price = new GetGoldItemRealMoneyString { ItemType = new FsmObject { Value = gold } };
			// The shop waits in a state listening for AfterReceivedInAppData and only then moves
			// to the state whose action reads the price.
			shop.AddState("waiting", new RegisterForSocialMessages { ReadOnly = RegisterForSocialMessages.Messages.AfterReceivedInAppData });
			shop.AddState("prices", price);
			shop.AddTransition("waiting", "AfterReceivedInAppData", "prices");
			EngineLoop.Frame(0.1f);
			// Before the store has reported, the gold item's price text reads Waiting for store.
			Assert.Equal("Waiting for store", gold.InAppData.FormattedPrice);

			UnityPurchasing.StorePrices["Gold_1"] = "0,99 €";
			// Creating the purchase handler after the price table is filled is what moves the shop
			// to the prices state, so outPrice holds 0,99 € right after.
			MonoSingleton<InAppPurchaseHandler>.Create();
			Assert.Equal("0,99 €", price.outPrice.Value);

			bool? paid = null;
			IdentityHandler.Vault.Buy(gold, done => paid = done);
			// The callback has already run with false when Buy returns.
			Assert.False(paid);
			Assert.Equal(0, IdentityHandler.Vault.Coins);
			Assert.False(IdentityHandler.Vault.Has(gold));
			// One opening, and the panel is closed again by the time Buy returns.
			Assert.Equal(1, opened);
			Assert.True(contacting.IsClosed);

			// Restoring purchases opens and closes the panel a second time and still grants
			// nothing.
			MessageSystem.Send(new RestorePurchases());
			Assert.Equal(2, opened);
			Assert.True(contacting.IsClosed);
			Assert.False(IdentityHandler.Vault.Has(gold));
		}

		/// <summary>
		/// Owning Gold_3 raises the stored VIP multiplier from 0 to 0.5 once the vip state is
		/// entered again. Interstitials are withheld while the no-ads item is held and shown again
		/// once it is consumed.
		/// </summary>
		[Fact]
		public void VipMultiplierAndNoAdsTakeEffectOnlyWhenOwned()
		{
			var profile = new GameObject("Profile").AddComponent<PlayMakerFSM>();
			var vip = new GetVIPMultiplier();
			profile.AddState("vip", vip);
			// The refresh transition has no source state; sending refresh runs the vip action
			// again, which re-reads ownership.
			profile.AddTransition(null, "refresh", "vip");
			EngineLoop.Frame(0.1f);
			Assert.Equal(0f, vip.storeVIPMultiplier.Value);
			IdentityHandler.Vault.Give(ItemLibrary.Item<ItemTypeGold>("Gold_3").BrainCloudKey, 1, true);
			profile.SendEvent("refresh");
			Assert.Equal(0.5f, vip.storeVIPMultiplier.Value);

			SessionHandler.Instance.SaveGame.HighestTierReached = 2;
			FyberCallback.AdFinish = AdStatus.OK;
			FyberHandler ads = MonoSingleton<FyberHandler>.Instance;
			Frames(2.5f);
			int shown = 0;
			string noAds = ItemLibrary.Item<ItemTypeDisableAds>("disableadsforever").BrainCloudKey;
			IdentityHandler.Vault.Give(noAds, 1, true);
			// While the no-ads item is held the callback is not called at all, not even with a
			// failure status.
			ads.ShowInterstitial(status => shown++);
			Assert.Equal(0, shown);
			IdentityHandler.Vault.Consume(noAds, 1, true);
			ads.ShowInterstitial(status => shown++);
			// The interstitial that is allowed reports back after one more frame.
			EngineLoop.Frame(0.1f);
			Assert.Equal(1, shown);
		}

		[Fact]
		public void TelemetryRecordsTheGamesEventsWithTheirFields()
		{
			UnityEngine.Analytics.Analytics.Events.Clear();
			// Creating T2Telemetry is enough for events to be recorded; the instance is not kept.
			new T2Telemetry();
			var menu = new GameObject("GoldShop").AddComponent<PlayMakerFSM>();
			menu.AddState("open", new SendAnalyticsMessageAction { SendOpenWindow = true, MenuType = MenuShown.MenuType.GoldShop });
			EngineLoop.Frame(0.1f);
			// 250 is credited and then 30 more arrive from the sprint. Buying Temp_Doubler for 250
			// therefore records GoldCost 250 and TotalGold 30 (250 + 30 - 250).
			IdentityHandler.Vault.Credit("test", 250);
			SessionHandler.SprintSession.Gold = 30;
			var pitStop = new GameObject("PitStop").AddComponent<ElvaRen.Tentacles2Touch.PitStop>();
			pitStop.doEnterPitstop = true;
			pitStop.EnterPitStop();
			// Entering the pit stop and then BeforePrePitstop is the cash-in that yields
			// Sprint_Completed and a Gold_Receive of 30 with reason SprintGold.
			SessionHandler.Instance.BeforePrePitstop();
			IdentityHandler.Vault.Buy(ItemLibrary.Item<ItemTypeTemporary>("Temp_Doubler"));

			// Copying into a dictionary keeps only the last event of each name, so each assert
			// sees the latest event with that name.
			var recorded = new Dictionary<string, Dictionary<string, object>>();
			foreach (KeyValuePair<string, Dictionary<string, object>> e in UnityEngine.Analytics.Analytics.Events)
			{
				recorded[e.Key] = e.Value;
			}
			Assert.Equal("GoldShop", recorded["Menu_Open"]["Menu"]);
			Assert.Equal(1, recorded["Menu_Open"]["Layer"]);
			Assert.Equal(30, recorded["Sprint_Completed"]["GoldWon"]);
			Assert.Equal(30, recorded["Gold_Receive"]["Amount"]);
			Assert.Equal("SprintGold", recorded["Gold_Receive"]["Reason"]);
			Assert.Equal("Temp_Doubler", recorded["Gold_Spend"]["Item"]);
			Assert.Equal(250, recorded["Gold_Spend"]["GoldCost"]);
			Assert.Equal(30, recorded["Gold_Spend"]["TotalGold"]);
		}

		/// <summary>
		/// HasBeenInPitstop is set and no promotion is configured. Three pit-stop entries must
		/// neither mark the promotion as shown nor raise an info dialog.
		/// </summary>
		[Fact]
		public void CrossPlatformPromotionShowsNothingWhenNoneIsSet()
		{
			SaveGame save = SessionHandler.Instance.SaveGame;
			save.HasBeenInPitstop = true;
			MonoSingleton<CrossPlatformPromotionHandler>.Create();
			ShowInfoDialouge? said = null;
			MessageSystem.Register<ShowInfoDialouge>(message => said = message, new GameObject());

			// The entry is sent three times so repeated visits are covered, not only the first.
			for (int i = 0; i < 3; i++)
			{
				MessageSystem.Send(new EnterPitStop(null));
			}
			Assert.False(save.GetPlatformSaveData().HasShownCrossPromotion);
			Assert.Null(said);
		}
	}
}
