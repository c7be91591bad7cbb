using System;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using UnityEngine;
using Xunit;
using static ElvaRen.Messages.Tentacles2Touch.UIMessages;

namespace Game.Tests
{
	/// <summary>
	/// The item catalogue is the test's own, under Resources/Items and Resources/Effects.
	/// </summary>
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
			UpgradeTree tree = ItemLibrary.Instance.upgradeTrees[ItemCategory.BombUpgrade];
			HealthSettings health = EffectSetting<HealthSettings, HealthEffect>.Get();
			ScoreSettings score = ItemEffectManager.Instance.GetSettings<ScoreSettings>();
			IdentityHandler.Vault.Credit("test", 200);

			IdentityHandler.Vault.Buy(tree.GetItem(0, true));
			Assert.True(tree.HasItem(0, true));
			Assert.False(tree.HasItem(0, false));
			Assert.Equal(1, health.MaxLife);
			Assert.Equal(0f, EffectSetting<PowerBombSettings, BombEffect>.Get().killRange);

			ItemTypeTemporary doubler = ItemLibrary.Item<ItemTypeTemporary>("Doubler");
			IdentityHandler.Vault.Buy(doubler);
			Assert.True(score.DoubleCoins);
			Assert.False(doubler.CanBuy());
			ItemEffectManager.Instance.ResetTemporaryItem();
			Assert.False(score.DoubleCoins);
		}

		[Fact]
		public void HatchedEggOffersItsHammer()
		{
			ItemTypeEgg egg = ItemLibrary.Item<ItemTypeEgg>("EggA");
			EggsAndHammers eggs = MonoSingleton<EggsAndHammers>.Instance;
			Assert.InRange(eggs.GetEggTimerLeft(egg).TotalHours, 23.9, 24);
			ShowEggHatchHammerBonus? bonus = null;
			MessageSystem.Register<ShowEggHatchHammerBonus>(message => bonus = message, new GameObject());

			eggs.CheckEggTimerAndAward(egg, DateTime.UtcNow);
			Assert.Null(bonus);
			eggs.CheckEggTimerAndAward(egg, DateTime.UtcNow.AddDays(1));
			new GameObject().AddComponent<EggHatchHammerPanel>().GiveHammerReward(bonus.Value.Hammer);
			Assert.True(IdentityHandler.Vault.Has("HammerA"));
			Assert.InRange(eggs.GetEggTimerLeft(egg).TotalHours, 47.9, 48);
		}
	}
}
