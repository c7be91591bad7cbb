/*
 * Checks that an offline purchase paid with both coin kinds survives a local save and reload.
 * Coins are credited, a bomb is bought, the session is saved, and balances, bomb counts and
 * pending transactions are checked after each reload.
 */
using System.Linq;
using ElvaRen.Framework;
using UnityEngine;
using Xunit;
using static ElvaRen.Messages.CommerceMessages;

namespace Game.Tests
{
	public class VaultTests
	{
		/// <summary>
		/// Resets the shared test world, because xUnit builds a new instance for each test and
		/// these handlers are singletons.
		/// </summary>
		public VaultTests()
		{
			TestWorld.Reset();
		}

		[Fact]
		public void OfflinePurchaseIsSavedAndLoadedAgain()
		{
			SessionHandler session = MonoSingleton<SessionHandler>.Instance;
			MonoSingleton<IdentityHandler>.Create();
			Assert.True(IdentityHandler.IsInitDone);
			Vault vault = IdentityHandler.Vault;
			vault.LoadTransactions(null);
			ItemPurchased purchase = default(ItemPurchased);
			MessageSystem.Register<ItemPurchased>(message => purchase = message);

			ItemTypePowerResource bombs = ScriptableObject.CreateInstance<ItemTypePowerResource>();
			bombs.BrainCloudKey = "bomb";
			bombs.Price = 30;
			vault.Credit("Paid", 20, true, "receipt", true, "order", "product");
			vault.Credit("Test", 15);
			vault.Buy(bombs);
			// The price of 30 takes all 15 free coins and 15 of the 20 paid ones, leaving 5 paid
			// and 0 free.
			Assert.Equal(15, purchase.FreeGoldSpend);
			Assert.Equal(15, purchase.PaidGoldSpend);
			Assert.False(Vault.IsOnline);
			session.Save(true);

			// A new start reads the save and the transaction slot again.
			vault.LoadTransactions(null);
			// Loading transactions alone restores no balance; it returns only after loading the
			// saved game.
			Assert.Equal(0, vault.Coins);
			SaveGameHelper next = new SaveGameHelper(session);
			next.LoadLocal();
			vault.Load(next.Game);
			Assert.Equal(5, vault.PaidCoins);
			Assert.Equal(0, vault.FreeCoins);
			Assert.Equal(1, vault.Count("bomb"));
			// Only one bomb is held, so asking for two fails and leaves it for the single consume.
			Assert.False(vault.ConsumeIfAvailable("bomb", 2));
			Assert.True(vault.ConsumeIfAvailable("bomb", 1));
			Assert.False(vault.Has(bombs));

			// Offline they wait to be applied, and each start counts them once.
			bool? applied = null;
			vault.ApplyOfflineTransactions(true, done => applied = done);
			// Offline, the apply callback reports false.
			Assert.False(applied);
			session.Save(true);
			SaveGameHelper again = new SaveGameHelper(session);
			again.LoadLocal();
			vault.Load(again.Game);
			Assert.Equal(5, vault.PaidCoins);
			Assert.Equal(0, vault.Count("bomb"));
			// After the failed apply, four transactions are still queued following the second
			// reload.
			Assert.Equal(4, vault.OfflineTransactions.Count());
		}
	}
}
