using System;
using System.Collections.Generic;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using JsonFx.Json;
using static ElvaRen.Messages.CommerceMessages;

/// <summary>
/// The player's coins and items, counted by BrainCloudKey. The save game's vault data holds what
/// the server has taken in; what changes while offline waits as offline transactions, which count
/// on top of it until they are applied.
/// </summary>
public class Vault
{
	private const string PAIDCOINS = "PaidCoins";

	private SaveGame game;
	private Dictionary<string, int> applied = new Dictionary<string, int>();
	private Dictionary<string, int> counts = new Dictionary<string, int>();
	private List<VaultTransaction> offlineTransactions = new List<VaultTransaction>();

	public static bool IsOnline
	{
		get { return BrainCloudWrapper.GetBC().Authenticated; }
	}

	public int FreeCoins
	{
		get { return Count(VaultTransaction.COINS); }
	}

	public int PaidCoins
	{
		get { return Count(PAIDCOINS); }
	}

	public int Coins
	{
		get { return FreeCoins + PaidCoins; }
	}

	public IEnumerable<VaultTransaction> OfflineTransactions
	{
		get { return offlineTransactions; }
	}

	public int Count(string key)
	{
		return Get(counts, key);
	}

	public bool Has(string key)
	{
		return Count(key) > 0;
	}

	public bool Has(ItemType item)
	{
		return Has(item.BrainCloudKey);
	}

	public void Give(string key, int amount, bool notify)
	{
		Add(VaultTransaction.GiveMultipleItems(key, key, amount), notify);
	}

	public void Give(string key, int amount, bool notify, string receipt, string orderId, string productId)
	{
		Add(VaultTransaction.GiveMultipleItems(key, key, amount, receipt, orderId, productId), notify);
	}

	public void Credit(string reason, uint amount)
	{
		Credit(reason, amount, false, string.Empty, true, string.Empty, string.Empty);
	}

	public void Credit(string reason, uint amount, bool paidCoins, string receipt, bool notify, string orderId, string productId)
	{
		Add(paidCoins ? VaultTransaction.CreatePaidCoins((int)amount, reason, receipt, orderId, productId) : VaultTransaction.CreateCoins((int)amount, reason), notify);
		MessageSystem.Send(new GoldAdded(reason, (int)amount));
	}

	public void Debit(string reason, uint amount)
	{
		Add(VaultTransaction.CreateCoins(-(int)amount, reason), true);
	}

	public void Consume(string key, int amount, bool notify)
	{
		Add(VaultTransaction.ConsumeItems(key, key, amount), notify);
	}

	public bool ConsumeIfAvailable(string key, int amount)
	{
		if (Count(key) < amount)
		{
			return false;
		}
		Consume(key, amount, true);
		return true;
	}

	/// <summary>
	/// Pays with free coins first; an item its own rules refuse (CanBuy) is not bought, and an ammo
	/// pack's quantity goes to its power's resource. An item sold for real money goes to the store
	/// instead; the vault gives it once the store reports it paid, and offline the store cannot be
	/// asked.
	/// </summary>
	public void Buy(ItemType item, Action<bool> done = null)
	{
		IInAppPurchasable offer = item as IInAppPurchasable;
		if (offer != null)
		{
			BuyInApp(item, offer, done);
			return;
		}

		bool canPay = item.Price <= Coins && item.CanBuy();
		if (canPay)
		{
			int freeCoins = Math.Min(FreeCoins, item.Price);
			ItemTypeAmmoPack ammoPack = item as ItemTypeAmmoPack;
			Add(VaultTransaction.BuyMultipleItems(ammoPack != null ? ammoPack.GetPowerResource().BrainCloudKey : item.BrainCloudKey, item.BrainCloudKey, item.Quantity, item.Price), true);
			MessageSystem.Send(new ItemPurchased(item, freeCoins, item.Price - freeCoins));
		}
		if (done != null)
		{
			done(canPay);
		}
	}

	private void BuyInApp(ItemType item, IInAppPurchasable offer, Action<bool> done)
	{
		Action<IAPPurchaseDone> purchaseDone = null;
		purchaseDone = message =>
		{
			if (message.Offer != offer)
			{
				return;
			}
			MessageSystem.UnRegister(purchaseDone);
			bool paid = message.Status == IAPPurchaseDone.PurchaseStatus.Success;
			if (paid)
			{
				Give(item.BrainCloudKey, item.Quantity, true, message.Receipt, message.Orderid, message.Productid);
			}
			if (done != null)
			{
				done(paid);
			}
		};
		MessageSystem.Register(purchaseDone);
		MessageSystem.Send(new PurchaseIAP(offer));
		if (!IsOnline)
		{
			MessageSystem.Send(new IAPPurchaseDone(offer, IAPPurchaseDone.PurchaseStatus.Offline));
		}
	}

	/// <summary>
	/// Takes the save game's vault data as what the server has; the offline transactions still
	/// count on top.
	/// </summary>
	public void Load(SaveGame saveGame)
	{
		game = saveGame;
		applied = string.IsNullOrEmpty(game.VaultData) ? new Dictionary<string, int>() : JsonReader.Deserialize<Dictionary<string, int>>(game.VaultData);
		Recount(true);
	}

	public void LoadTransactions(string json)
	{
		offlineTransactions = string.IsNullOrEmpty(json) ? new List<VaultTransaction>() : new List<VaultTransaction>(JsonReader.Deserialize<VaultTransaction[]>(json));
		Recount(true);
	}

	/// <summary>
	/// Online, the offline transactions go into the vault data and are done with; offline they
	/// wait and done gets false.
	/// </summary>
	public void ApplyOfflineTransactions(bool notify, Action<bool> done)
	{
		bool online = IsOnline;
		if (online)
		{
			foreach (VaultTransaction transaction in offlineTransactions)
			{
				Apply(applied, transaction);
			}
			game.VaultData = JsonWriter.Serialize(applied);
			ClearOfflineTransactions(notify);
		}
		done(online);
	}

	public void WipeOfflineTransactions()
	{
		ClearOfflineTransactions(true);
	}

	/// <summary>
	/// Empties the vault along with the save game that was just made anew.
	/// </summary>
	public void Reset()
	{
		ClearOfflineTransactions(false);
		Load(MonoSingleton<SessionHandler>.Instance.SaveGame);
	}

	private void ClearOfflineTransactions(bool notify)
	{
		offlineTransactions.Clear();
		SaveGameHelper.TransactionData = JsonWriter.Serialize(offlineTransactions);
		Recount(notify);
	}

	/// <summary>
	/// Online a change goes straight into the vault data; offline it is kept for the transaction
	/// slot, which the next save writes.
	/// </summary>
	private void Add(VaultTransaction transaction, bool notify)
	{
		if (IsOnline)
		{
			Apply(applied, transaction);
			game.VaultData = JsonWriter.Serialize(applied);
		}
		else
		{
			offlineTransactions.Add(transaction);
			SaveGameHelper.TransactionData = JsonWriter.Serialize(offlineTransactions);
		}
		Apply(counts, transaction);
		if (notify)
		{
			MessageSystem.Send(new VaultChanged());
		}
	}

	private void Recount(bool notify)
	{
		counts = new Dictionary<string, int>(applied);
		foreach (VaultTransaction transaction in offlineTransactions)
		{
			Apply(counts, transaction);
		}
		if (notify)
		{
			MessageSystem.Send(new VaultChanged());
		}
	}

	/// <summary>
	/// Coins paid out come from the free coins first, then from the paid ones.
	/// </summary>
	private static void Apply(Dictionary<string, int> into, VaultTransaction transaction)
	{
		if (transaction.Coins > 0)
		{
			Change(into, transaction.PaidCoins ? PAIDCOINS : VaultTransaction.COINS, transaction.Coins);
		}
		else if (transaction.Coins < 0)
		{
			int fromFree = Math.Min(-transaction.Coins, Get(into, VaultTransaction.COINS));
			Change(into, VaultTransaction.COINS, -fromFree);
			Change(into, PAIDCOINS, transaction.Coins + fromFree);
		}
		if (!transaction.IsCoins)
		{
			Change(into, transaction.Key, transaction.Amount);
		}
	}

	private static int Get(Dictionary<string, int> from, string key)
	{
		int count;
		from.TryGetValue(key, out count);
		return count;
	}

	private static void Change(Dictionary<string, int> into, string key, int amount)
	{
		into[key] = Get(into, key) + amount;
	}
}
