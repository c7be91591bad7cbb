/*
 * Exercises the item economy on the shipped catalogue: coin debits and the purchase panel,
 * pit-stop offers, gear, powers, healing, revive tokens, the daily bonus, eggs and ammo rewards.
 * The vault is reset for each test, so coins start at 0 and every asserted figure follows from
 * that test's credits and purchases. Run puts the given actions into one state of a new Fsm and
 * starts it. Route also reports which event's state the action moved to. Scene sets a component's
 * serialized fields by reflection, and Widget adds a component to a new object.
 */
using System;
using System.Linq;
using System.Reflection;
using ElvaRen.Framework;
using ElvaRen.Framework.PlayMaker;
using ElvaRen.Framework.PlayMaker.Actions;
using ElvaRen.Tentacles2Shared;
using ElvaRen.Tentacles2Shared.PlayMaker.Actions;
using ElvaRen.Tentacles2Touch;
using HutongGames.PlayMaker;
using Tentacles2Shared.PlayMaker;
using Tentacles2Shared.PlayMaker.Actions;
using UnityEngine;
using Xunit;
using static ElvaRen.Messages.CommerceMessages;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using static ElvaRen.Messages.Tentacles2Touch.PowerMessages;
using static ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using static ElvaRen.Messages.Tentacles2Touch.UIMessages;

namespace Game.Tests
{
	/// <summary>
	/// The shop, gear, powers, eggs and rewards, on the shipped item catalogue. PlayMaker actions run
	/// as the one state of an FSM, as a graph's state would run them.
	/// </summary>
	public class EconomyTests
	{
		/// <summary>
		/// Field initializers run before the constructor body, so this reads IdentityHandler.Vault
		/// before Reset is called on it.
		/// </summary>
		readonly Vault vault = IdentityHandler.Vault;

		public EconomyTests()
		{
			TestWorld.Reset();
			IdentityHandler.Vault.Reset();
		}

		/// <summary>
		/// The actions run in the given order when the state is entered, so later actions see what
		/// earlier ones wrote, for example the been-bought mark set before HasNewItemAction reads
		/// it.
		/// </summary>
		static void Run(params FsmStateAction[] actions)
		{
			Fsm fsm = new Fsm();
			fsm.AddState("state", actions);
			fsm.Start();
		}

		/// <summary>
		/// Runs the action as a graph's state with a transition for each event, and gives the state it leads to.
		/// </summary>
		static string Route(FsmStateAction action, params FsmEvent[] events)
		{
			// Each event gets an empty state of its own name and a transition to it. The returned
			// name is the event the action fired, or "state" if it fired none.
			Fsm fsm = new Fsm();
			fsm.AddState("state", action);
			foreach (FsmEvent fsmEvent in events)
			{
				fsm.AddState(fsmEvent.Name);
				fsm.AddTransition("state", fsmEvent.Name, fsmEvent.Name);
			}
			fsm.Start();
			return fsm.ActiveState.Name;
		}

		static FsmObject Object(UnityEngine.Object value)
		{
			return new FsmObject { Value = value };
		}

		/// <summary>
		/// Sets a field as the scene sets it.
		/// </summary>
		static T Scene<T>(T component, params (string field, object value)[] fields) where T : Component
		{
			// Walks from the runtime type up to, but not including, MonoBehaviour, so private
			// fields declared on base classes are found. DeclaredOnly keeps a field from being met
			// twice. Names that match no field are ignored, and with no pairs the component is
			// returned unchanged.
			for (Type type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					foreach (var (name, value) in fields)
					{
						if (field.Name == name)
						{
							field.SetValue(component, value);
						}
					}
				}
			}
			return component;
		}

		static T Widget<T>(string name) where T : Component
		{
			return new GameObject(name).AddComponent<T>();
		}

		/// <summary>
		/// From 500 coins, Body_01 costs 400: the callback reports true, 100 is left, one
		/// VaultChanged is sent and ItemPurchased reports 400 free gold spent. The purchase panel
		/// opens. Body_02 then costs more than the 100 left, so its buy reports false with no
		/// debit, message or ownership.
		/// </summary>
		[Fact]
		public void ShopPurchaseDebitsTheCoinsAndOpensThePurchasePanel()
		{
			MonoSingleton<Core>.Create();
			MessageSystem.Send(new EnterPitStop(null));
			GameObject panelObject = new GameObject("PurchaseDone");
			panelObject.AddComponent<UIPanel>();
			AnimatedPanel panel = Scene(panelObject.AddComponent<AnimatedPanel>());
			PurchaseDonePanel purchaseDone = panelObject.AddComponent<PurchaseDonePanel>();
			purchaseDone.ItemName = Widget<UILabel>("Name").gameObject.AddComponent<UILocalizeLabel>();
			purchaseDone.ItemShortDescription = Widget<UILabel>("Short").gameObject.AddComponent<UILocalizeLabel>();
			purchaseDone.ItemLongDescription = Widget<UILabel>("Long").gameObject.AddComponent<UILocalizeLabel>();
			int vaultChanges = 0;
			ItemPurchased? purchased = null;
			MessageSystem.Register<VaultChanged>(message => vaultChanges++, new GameObject());
			MessageSystem.Register<ItemPurchased>(message => purchased = message, new GameObject());
			vault.Credit("test", 500);
			// The credit itself changes the vault, so the counter is zeroed to count only the
			// purchase.
			vaultChanges = 0;

			ItemType gear = ItemLibrary.Item<ItemTypeGear>("Body_01");
			bool? paid = null;
			vault.Buy(gear, done => paid = done);
			Assert.True(paid);
			Assert.Equal(100, vault.Coins);
			Assert.True(vault.Has(gear));
			Assert.Equal(1, vaultChanges);
			Assert.Equal(gear, purchased.Value.itemType);
			Assert.Equal(400, purchased.Value.FreeGoldSpend);
			Assert.True(panel.IsOpen);
			Assert.True(panelObject.activeSelf);

			purchased = null;
			ItemType dearer = ItemLibrary.Item<ItemTypeGear>("Body_02");
			vault.Buy(dearer, done => paid = done);
			Assert.False(paid);
			Assert.Equal(100, vault.Coins);
			Assert.False(vault.Has(dearer));
			Assert.Equal(1, vaultChanges);
			Assert.Null(purchased);
		}

		/// <summary>
		/// The cash-in draws two different level-1 gear offers, the first a quarter off. A rare
		/// item routes to the gold event, and the discount is found as the string 25. Buying sets
		/// the new-item and bought marks, and removing the new mark clears it. From the second tier
		/// the one-sprint doubler is also offered.
		/// </summary>
		[Fact]
		public void PitStopOffersAreDrawnByTheRuleSetsWithDiscountsAndNewItemMarks()
		{
			vault.Credit("test", 1000);
			// The cash-in's message queue as the UI scene holds it.
			GameObject speechBubble = new GameObject("SpeechBubble");
			speechBubble.AddComponent<UIPanel>();
			GameObject queue = new GameObject("PrePitstopInfoQueue");
			queue.SetActive(false);
			// The queue's object is inactive, so its Awake has not run. The speech-bubble panel is
			// put in its _speechBubblePanel field and the component is assigned to the static
			// instance directly.
			PrePitstopInfoQueue.instance = Scene(queue.AddComponent<PrePitstopInfoQueue>(), ("_speechBubblePanel", Scene(speechBubble.AddComponent<AnimatedPanel>())));

			PitStopFlow.StartCashInToPitStopFlow(() => { });
			ItemType[] offers = PitStopFlow.Instance.ItemsForSaleThisSprint;
			Assert.Equal(2, offers.Length);
			Assert.NotEqual(offers[0], offers[1]);
			Assert.All(offers, offer => Assert.Equal(1, ((ItemTypeGear)offer).GearLevel));
			Assert.Equal(0.25f, offers[0].Discount);
			// 300 is 400 less the 25 % discount.
			Assert.Equal(300, offers[0].Price);
			Assert.Equal(400, offers[1].Price);
			// A rare offer is shown as rare, not as common.
			ItemType rare = ScriptableObject.CreateInstance<ItemTypeGear>();
			rare.rarity = 4;
			FsmEvent common = new FsmEvent("Common"), gold = new FsmEvent("Gold");
			// Rarity 4 routes to the Gold state, not Common.
			Assert.Equal("Gold", Route(new IsItemRareAction { ItemType = Object(rare), CommonEvent = common, GoldRareEvent = gold }, common, gold));
			var discounted = new GetDiscountedItem();
			Run(discounted);
			Assert.Equal(offers[0], discounted.outDiscountedItem.Value);
			Assert.Equal("25", discounted.outDiscountAmountString.Value);

			vault.Buy(offers[0]);
			// 1000 - 300 = 700.
			Assert.Equal(700, vault.Coins);
			var isNew = new HasNewItemAction { ItemCategory = (int)offers[0].Category };
			var bought = new HasItemBeenBoughtAction { ItemType = Object(offers[0]) };
			// In one state, the item is marked bought; HasNewItemAction then reports it as its
			// category's new item and HasItemBeenBoughtAction reports true.
			Run(new SetItemBeenBoughtAction { ItemType = Object(offers[0]) }, isNew, bought);
			Assert.Equal(offers[0], isNew.outItemType.Value);
			Assert.True(bought.outResult.Value);
			// Cleared by hand so the next run shows whether anything is written; after
			// RemoveNewItemAction it stays null.
			isNew.outItemType.Value = null;
			Run(new RemoveNewItemAction { ItemType = Object(offers[0]) }, isNew);
			Assert.Null(isNew.outItemType.Value);

			// From the second tier on, the consumables' rule set offers the one-sprint item too.
			SessionHandler.Instance.SaveGame.ActiveTier = 1;
			PitStopFlow.StartCashInToPitStopFlow(() => { });
			ItemType doubler = ItemLibrary.Item<ItemType>("Temp_Doubler");
			Assert.Contains(doubler, PitStopFlow.Instance.ItemsForSaleThisSprint);
			vault.Buy(doubler);
			vault.Buy(doubler);
			// The two buy calls take 250 between them, leaving 450 of 700.
			Assert.Equal(450, vault.Coins);
		}

		/// <summary>
		/// CheckVanityDefaults gives the save its starter body, Body_00, so the next purchasable
		/// body is Body_01. Body_02 is not for sale until Body_01 is owned, and Body_01 costs 400
		/// of 1000. Equipping changes the save and sends EquippedGearChanged; previewing changes
		/// only what is shown; a reset returns to the equipped item.
		/// </summary>
		[Fact]
		public void GearIsBoughtInLineEquippedPreviewedAndReset()
		{
			SessionHandler.Instance.CheckVanityDefaults();
			LemmyVanityItemsHandler lemmy = new GameObject("Lemmy").AddComponent<LemmyVanityItemsHandler>();
			EquippedGearChanged? changed = null;
			MessageSystem.Register<EquippedGearChanged>(message => changed = message, new GameObject());
			vault.Credit("test", 1000);
			ItemTypeGear first = ItemLibrary.Item<ItemTypeGear>("Body_00"), second = ItemLibrary.Item<ItemTypeGear>("Body_01"), third = ItemLibrary.Item<ItemTypeGear>("Body_02");

			// The new save game owns the starter gear it wears.
			var next = new GetNextPurchasableItemAction { EquipmentType = VanityType.Body };
			var forSale = new IsItemForSale { Item = Object(third) };
			Run(next, forSale);
			Assert.Equal(second, next.storeItem.Value);
			Assert.False(forSale.storeResult.Value);
			vault.Buy((ItemType)next.storeItem.Value);
			Run(next, forSale);
			Assert.Equal(third, next.storeItem.Value);
			Assert.True(forSale.storeResult.Value);
			Assert.Equal(600, vault.Coins);

			// Equipping writes Body_01 into the save's activeVanityItems and reports the change
			// from Body_00 to Body_01.
			Run(new SetActiveVanityItemAction { item = Object(second) });
			Assert.Equal("Body_01", SessionHandler.Instance.SaveGame.activeVanityItems[VanityType.Body]);
			Assert.True(second.IsEquipped());
			Assert.Equal(first, changed.Value.OldItem);
			Assert.Equal(second, changed.Value.NewItem);

			var preview = new PreviewVanityItemAction { Item = Object(first) };
			Run(preview);
			Assert.Equal(first, preview.storeCurrentItem.Value);
			Assert.True(first.IsShown());
			Assert.True(second.IsEquipped());
			// Body_02 is not owned, and previewing it leaves the accessory on Body_00.
			Run(new PreviewVanityItemAction { Item = Object(third) });
			Assert.Equal(first, lemmy.GearAccessory);

			Run(new ResetToActiveVanityItemsAction());
			Assert.Equal(second, lemmy.GearAccessory);
			Assert.True(second.IsShown());
		}

		/// <summary>
		/// Until the run has the required eyes, buying the bezerk ammo pack changes nothing. Once
		/// unlocked, one click buys a charge for 150 and the pack adds five. The claw upgrade
		/// Upgrade_Bezerk_1A costs 500 and unlocks level 1. The coin figures imply the pack took
		/// 600: 850 before it, 350 after it, the 600 credit and the 500 upgrade.
		/// </summary>
		[Fact]
		public void PowerIsUnlockedStockedAndUpgraded()
		{
			SaveGame save = SessionHandler.Instance.SaveGame;
			ItemTypePowerResource bezerk = ItemLibrary.Instance.bezerkResource;
			UIController.AllPanelsLoaded = true;
			GameObject buttonObject = new GameObject("Button");
			buttonObject.AddComponent<UIButton>();
			UIButtonDelegate button = buttonObject.AddComponent<UIButtonDelegate>();
			GameObject locked = new GameObject("Locked"), unlocked = new GameObject("Unlocked");
			GameObject shopEntry = new GameObject("BuyBezerk");
			shopEntry.SetActive(false);
			Scene(shopEntry.AddComponent<BuyPowerup>(), ("button", buttonObject.GetComponent<UIButton>()), ("powerResource", bezerk),
				("countLabel", Widget<UILabel>("Count")), ("priceLabel", Widget<UILabel>("Price")), ("unlockLabel", Widget<UILabel>("Unlock")),
				("locked", locked), ("unlocked", unlocked));
			vault.Credit("test", 1000);
			ItemTypeAmmoPack ammo = ItemLibrary.Item<ItemTypeAmmoPack>("Ammo_Bezerk");
			// The power is still locked, so coins stay at 1000.
			vault.Buy(ammo);
			Assert.Equal(1000, vault.Coins);
			// The run's eyes are set to what the power requires and the session is reloaded from
			// the save. The entry is activated only afterwards and then shows unlocked.
			save.CurrentRunEyes = bezerk.RequiresEyes;
			SessionHandler.GameSession.LoadSavegame(save);

			shopEntry.SetActive(true);
			Assert.False(locked.activeSelf);
			Assert.True(unlocked.activeSelf);
			Assert.True(bezerk.IsUnlocked());

			// One click buys one charge, 1000 to 850.
			button.onClick(button);
			Assert.Equal(1, vault.Count(bezerk.BrainCloudKey));
			Assert.Equal(850, vault.Coins);
			vault.Buy(ammo);
			Assert.Equal(6, vault.Count(bezerk.BrainCloudKey));
			vault.Credit("test", 600);

			var unlockedLevel = new IsPowerLevelUnlocked { PowerResource = Object(bezerk), PowerLevel = new FsmInt { Value = 1 } };
			// The selector's level is a new FsmInt, so 0, on the left side; it resolves to
			// Upgrade_Bezerk_1A.
			var upgrade = new GetItemType { power = new PowerSelector { type = new FsmInt { Value = (int)PowerSelector.PowerType.Claw }, level = new FsmInt(), side = PowerSelector.PowerSide.Left } };
			var cost = new GetPowerCostAction();
			Run(unlockedLevel, upgrade);
			// cost reads the FsmObject that upgrade writes, so it runs in a later Run, after that
			// object has been filled.
			cost.ItemType = upgrade.storePower;
			Run(cost);
			Assert.False(unlockedLevel.storeResult.Value);
			Assert.Equal("Upgrade_Bezerk_1A", upgrade.storePower.Value.name);
			Assert.Equal(500, cost.storeCost.Value);
			vault.Buy((ItemType)upgrade.storePower.Value);
			Assert.Equal(350, vault.Coins);

			var level = new GetCurrentPowerLevel { PowerResource = Object(bezerk) };
			Run(unlockedLevel, level);
			Assert.True(unlockedLevel.storeResult.Value);
			Assert.Equal(0, level.storePowerLevel.Value);
			// The claw stats are read through LemmyPowers.Instance and its autoClaw, so both are
			// set before the action runs.
			LemmyPowers.Instance = Widget<LemmyPowers>("Powers");
			LemmyPowers.Instance.autoClaw = Widget<LemmyPowerAutoClaw>("Power_AutoClaw");
			var stats = new GetPowerClawStats();
			Run(stats);
			Assert.Equal(8, stats.storeDuraition.Value);
			Assert.Equal("2", stats.storeAttacksString.Value);
		}

		[Fact]
		public void HeartReviveTokenAndDailyReturnBonus()
		{
			// What the pit stop's heart needs from the scenes: the pool scene's pool, the UI camera,
			// the hearts' bling target, and Lemmy a heart and a half short (its animator and the rest
			// of the Lemmy scene are not there, so only its Awake runs).
			SpawnPool pool = Widget<SpawnPool>("Pool");
			// PoolManager's private static Init is invoked with this pool so PoolManager uses it.
			typeof(PoolManager).GetMethod("Init", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { pool });
			GameObject uiCamera = new GameObject("UICamera");
			uiCamera.tag = "UIInputCamera";
			uiCamera.AddComponent<Camera>();
			uiCamera.AddComponent<UICamera>();
			MonoRSCSingleton<UIController, UIController.Creator>.Create();
			GameObject heartTarget = new GameObject("LastHeart");
			heartTarget.SetActive(false);
			heartTarget.AddComponent<UIBlingPosition>().blingPositionID = UIBlingPosition.BlingPositionID.HealthHUDLastHeart;
			heartTarget.SetActive(true);
			UIBling bling = Widget<UIBling>("HeartBling");
			bling.gfx = new GameObject("Gfx");
			bling.explodeCurve = bling.toEndCurveCurve = AnimationCurve.Linear(0, 0, 1, 1);
			GameObject lemmyObject = new GameObject("Lemmy");
			lemmyObject.SetActive(false);
			Lemmy lemmy = lemmyObject.AddComponent<Lemmy>();
			lemmy.healthLogic = Scene(lemmyObject.AddComponent<LemmyHealthLogic>(), ("deathRippleEffect", Widget<BombRippleEffect>("Ripple")),
				("fullHeartUIBling", new UIBlingData { startPositionReference = Widget<UIBlingPosition>("Heart"), endPositionID = UIBlingPosition.BlingPositionID.HealthHUDLastHeart, blingPrefab = bling }));
			lemmyObject.SetActive(true);
			// Deactivated straight away, so no per-frame code of Lemmy's components runs during
			// the test.
			lemmyObject.SetActive(false);
			// 1.5 damage; the heart costs 1500, so 2000 falls to 500 and Health reads 2.5.
			SessionHandler.GameSession.LemmyDamage = 1.5f;
			GameObject heartButton = new GameObject("Heart");
			heartButton.AddComponent<UIButton>();
			heartButton.AddComponent<BoxCollider>();
			RestoreHealth heart = heartButton.AddComponent<RestoreHealth>();
			heart.priceLabel = Widget<UILabel>("HeartPrice");
			heart.Highlight = Scene(Widget<HighlightUIElement>("Highlight"));
			int openBuyGold = 0;
			MessageSystem.Register<OpenBuyGold>(message => openBuyGold++, new GameObject());
			vault.Credit("test", 2000);

			EngineLoop.Frame(0.02f);
			Assert.Equal("1500", heart.priceLabel.text);
			heartButton.SendMessage("OnClick");
			Assert.Equal(500, vault.Coins);
			Assert.Equal(2.5f, lemmy.healthLogic.Health);
			Assert.True(SessionHandler.Instance.SaveGame.HasHealedInShop);

			// With 500 coins the first token is bought and takes them all. The second cannot be
			// afforded, so the count stays 1.
			var buyToken = new PurchaseReviveTokenAction { CanAffordEvent = new FsmEvent("Bought"), CantAffordEvent = new FsmEvent("TooDear") };
			var tokens = new GetReviveTokensAction();
			Run(buyToken, tokens);
			Assert.Equal(1, tokens.outReviveTokenCount.Value);
			Assert.Equal(0, vault.Coins);
			Run(buyToken, tokens);
			Assert.Equal(1, tokens.outReviveTokenCount.Value);
			UnityEngine.Analytics.Analytics.Events.Clear();
			// Telemetry is recreated after the events are cleared, so Single finds exactly one
			// revive decision; ReviveTokens records 0, the count after the token is used.
			new T2Telemetry();
			Run(new ReviveDuringLimboMessageAction(), tokens);
			Assert.Equal(0, tokens.outReviveTokenCount.Value);
			var decision = UnityEngine.Analytics.Analytics.Events.Single(e => e.Key == "Sprint_ReviveDecision").Value;
			Assert.Equal(true, decision["Revived"]);
			Assert.Equal(0, decision["ReviveTokens"]);

			EngineLoop.Frame(0.02f);
			// At 0 coins the heart click sends one OpenBuyGold instead of healing, and health
			// stays 2.5.
			heartButton.SendMessage("OnClick");
			Assert.Equal(1, openBuyGold);
			Assert.Equal(2.5f, lemmy.healthLogic.Health);

			// The third day back: the first two days show as done, the third pays its bonus.
			GameObject bonusPanel = new GameObject("DailyReturnBonus");
			bonusPanel.SetActive(false);
			var days = new DailyReturnBonusEntry[3];
			for (int i = 0; i < days.Length; i++)
			{
				GameObject day = new GameObject("Day" + i);
				day.transform.parent = bonusPanel.transform;
				days[i] = Scene(day.AddComponent<DailyReturnBonusEntry>(), ("CheckMark", new GameObject("Check")), ("CheckedBackground", new GameObject("Checked")),
					("Panel", Widget<UIPanel>("Panel")), ("bonusAmountLabel", Widget<UILabel>("Amount")), ("dayLabel", Widget<UILabel>("Day").gameObject.AddComponent<UILocalizeLabel>()),
					("BonusDayScale", AnimationCurve.Linear(0, 1, 1, 1)), ("coinBling", new UIBlingData { blingPrefab = bling }));
			}
			Scene(bonusPanel.AddComponent<DailyReturnBonusPanel>(), ("Entries", days));
			bonusPanel.SetActive(true);
			Assert.Equal("300", days[2].bonusAmountLabel.text);
			// 60 frames of 0.02 s run before the checks: 300 paid from 0, day 2's check mark on,
			// and day 3 in its BonusDay state.
			bonusPanel.GetComponent<DailyReturnBonusPanel>().StartBonusFlow(3);
			for (int frame = 0; frame < 60; frame++)
			{
				EngineLoop.Frame(0.02f);
			}
			Assert.Equal(300, vault.Coins);
			Assert.True(days[1].CheckMark.activeSelf);
			Assert.Same(days[2].BonusDay, days[2].currentState);
		}

		/// <summary>
		/// Three presses crack Egg_1 with Hammer_1. CrackEgg carries the egg's key and EggCracked
		/// carries a coin reward of 500. The hammer is used up and the egg item stays. The egg
		/// timer, set an hour back, shows between 22.9 and 23 hours.
		/// </summary>
		[Fact]
		public void EggIsCrackedWithItsHammerAndItsTimerCountsDown()
		{
			ItemTypeEgg egg = ItemLibrary.Item<ItemTypeEgg>("Egg_1");
			vault.Give("Egg_1", 1, false);
			vault.Give("Hammer_1", 1, false);
			string crackedKey = null;
			EggCracked? cracked = null;
			MessageSystem.Register<CrackEgg>(message => crackedKey = message.EggItemKey, new GameObject());
			MessageSystem.Register<EggCracked>(message => cracked = message, new GameObject());

			// The cracking screen as its scene holds it: an egg per library egg, each with its three stages.
			GameObject screen = new GameObject("EggCracker");
			screen.SetActive(false);
			var eggs = new Animation[ItemLibrary.Instance.Eggs.Count()];
			for (int i = 0; i < eggs.Length; i++)
			{
				eggs[i] = Widget<Animation>("Egg" + i);
				for (int stage = 1; stage <= 3; stage++)
				{
					Widget<Animation>("Stage" + stage).transform.parent = eggs[i].transform;
				}
			}
			Scene(screen.AddComponent<EggCracker>(), ("eggs", eggs), ("animations", new[] { new AnimationClip { name = "PreIdle" }, new AnimationClip { name = "Jump" }, new AnimationClip { name = "Reset" } }),
				("TapToCrackLabel", Widget<UILabel>("Tap")), ("TapToOpenLabel", Widget<UILabel>("Open")), ("TapAgain", Widget<UILabel>("Again")));
			// The egg to crack comes from the global variable CrackEggLvl, set before the screen
			// is activated.
			PlayMakerGlobals.Instance.Variables.GetFsmObject("CrackEggLvl").Value = egg;
			screen.SetActive(true);
			for (int tap = 0; tap < 3; tap++)
			{
				screen.SendMessage("OnPress", true);
			}
			EngineLoop.Frame(0.02f);
			Assert.Equal("Egg_1", crackedKey);
			Assert.Equal(egg, cracked.Value.Egg);
			Assert.IsType<CoinReward>(cracked.Value.Reward);
			Assert.Equal(500, vault.Coins);
			Assert.False(vault.Has("Hammer_1"));
			Assert.True(vault.Has("Egg_1"));
			// Reopened with no egg picked, the cracked egg is not cracked again.
			cracked = null;
			PlayMakerGlobals.Instance.Variables.GetFsmObject("CrackEggLvl").Value = null;
			screen.SetActive(false);
			screen.SetActive(true);
			Assert.True(screen.GetComponent<EggCracker>().cracked);
			EngineLoop.Frame(0.02f);
			Assert.Null(cracked);
			// An egg left half cracked is still cracked when the screen is reopened with no egg picked.
			vault.Give("Hammer_1", 1, false);
			PlayMakerGlobals.Instance.Variables.GetFsmObject("CrackEggLvl").Value = egg;
			screen.SetActive(false);
			screen.SetActive(true);
			screen.SendMessage("OnPress", true);
			PlayMakerGlobals.Instance.Variables.GetFsmObject("CrackEggLvl").Value = null;
			screen.SetActive(false);
			screen.SetActive(true);
			// One press before the reopen and two after make the three that crack it.
			screen.SendMessage("OnPress", true);
			screen.SendMessage("OnPress", true);
			EngineLoop.Frame(0.02f);
			Assert.Equal(egg, cracked.Value.Egg);
			Assert.False(vault.Has("Hammer_1"));

			MonoSingleton<Core>.Create();
			MessageSystem.Send(new EnterPitStop(null));
			SessionHandler.Instance.SaveGame.SetSaveGameEggTime(egg, DateTime.UtcNow.AddHours(-1));
			EggTimerWidget timer = Widget<EggTimerWidget>("Timer");
			timer.egg = egg;
			timer.TimerLabel = Widget<UILabel>("TimeLeft");
			EngineLoop.Frame(0.02f);
			// The label is parsed as a TimeSpan, and its margin of 0.1 h allows for time passing
			// during the test.
			Assert.InRange(TimeSpan.Parse(timer.TimerLabel.text), TimeSpan.FromHours(22.9), TimeSpan.FromHours(23));
		}

		/// <summary>
		/// Ammo_3 is applied while no power is owned. It names a reward of 450 coins, pays those
		/// 450 and grants none of the bomb, shield or bezerk powers.
		/// </summary>
		[Fact]
		public void AmmoOfALockedPowerIsPaidInCoins()
		{
			AmmoReward reward = Resources.Load<AmmoReward>("Items/Rewards/Ammo_3");
			reward.GenerateReward();
			Assert.Equal("450 coins", reward.RewardNameL);
			reward.ApplyReward("Egg_2");
			Assert.Equal(450, vault.Coins);
			Assert.False(vault.Has("Power_Bomb") || vault.Has("Power_Shield") || vault.Has("Power_Bezerk"));
		}
	}
}
