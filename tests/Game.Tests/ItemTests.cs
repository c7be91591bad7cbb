/*
 * Checks that purchases through IdentityHandler.Vault change the settings objects the game reads,
 * and that an egg whose timer runs out awards a hammer. The constructor resets both the test world
 * and the vault before each test. The first test buys a bomb upgrade and a temporary coin doubler,
 * then reads settings fetched beforehand. The second drives EggsAndHammers with explicit times and
 * hands the hammer from the message it sends to a reward panel.
 */
using System;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using UnityEngine;
using Xunit;
using static ElvaRen.Messages.Tentacles2Touch.UIMessages;

namespace Game.Tests
{
	public class ItemTests
	{
		public ItemTests()
		{
			TestWorld.Reset();
			IdentityHandler.Vault.Reset();
		}

		[Fact]
		public void BoughtItemsChangeTheSettingsTheGameReads()
		{
			// The settings are fetched before any purchase, so the asserts show that buying
			// updates these same objects.
			UpgradeTree tree = ItemLibrary.Instance.upgradeTrees[ItemCategory.BombUpgrade];
			PowerBombSettings bomb = EffectSetting<PowerBombSettings, BombEffect>.Get();
			ScoreSettings score = ItemEffectManager.Instance.GetSettings<ScoreSettings>();
			IdentityHandler.Vault.Credit("test", 1000);

			IdentityHandler.Vault.Buy(tree.GetItem(0, true));
			// The boolean tells the two items at index 0 apart; only the one bought is owned.
			Assert.True(tree.HasItem(0, true));
			Assert.False(tree.HasItem(0, false));
			Assert.Equal(50f, bomb.killRange);
			Assert.Equal(60f, bomb.clearRange);

			ItemTypeTemporary doubler = ItemLibrary.Item<ItemTypeTemporary>("Temp_Doubler");
			IdentityHandler.Vault.Buy(doubler);
			Assert.True(score.DoubleCoins);
			// While the doubler is active it cannot be bought again; ResetTemporaryItem ends it
			// and turns DoubleCoins off.
			Assert.False(doubler.CanBuy());
			ItemEffectManager.Instance.ResetTemporaryItem();
			Assert.False(score.DoubleCoins);
		}

		[Fact]
		public void HatchedEggOffersItsHammer()
		{
			ItemTypeEgg egg = ItemLibrary.Item<ItemTypeEgg>("Egg_1");
			EggsAndHammers eggs = MonoSingleton<EggsAndHammers>.Instance;
			Assert.InRange(eggs.GetEggTimerLeft(egg).TotalHours, 23.9, 24);
			ShowEggHatchHammerBonus? bonus = null;
			// The handler is tied to a fresh GameObject and keeps the last ShowEggHatchHammerBonus
			// sent.
			MessageSystem.Register<ShowEggHatchHammerBonus>(message => bonus = message, new GameObject());

			// At the current time the timer is not up, so no bonus is sent. A day later one is,
			// and bonus.Value would throw if it had not been.
			eggs.CheckEggTimerAndAward(egg, DateTime.UtcNow);
			Assert.Null(bonus);
			eggs.CheckEggTimerAndAward(egg, DateTime.UtcNow.AddDays(1));
			new GameObject().AddComponent<EggHatchHammerPanel>().GiveHammerReward(bonus.Value.Hammer);
			Assert.True(IdentityHandler.Vault.Has("Hammer_1"));
			// Once the egg has hatched, its next timer reads close to 48 hours.
			Assert.InRange(eggs.GetEggTimerLeft(egg).TotalHours, 47.9, 48);
		}
	}
}
