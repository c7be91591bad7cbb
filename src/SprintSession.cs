using System.Collections.Generic;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.SessionMessages;

/// <summary>
/// Gold and items picked up in the current sprint. They reach the vault when the sprint is cashed
/// in, before a pit stop or a revive decision; gold not yet cashed in is shown on top of the vault.
/// </summary>
public class SprintSession
{
	/// <summary>
	/// Gold picked up since the last cash-in.
	/// </summary>
	public int Gold;
	public int GoldAtLastCashIn;
	public int TotalGoldThisSprint;
	public float TimeInSprint;

	private readonly List<string> consumables = new List<string>();

	public SprintSession()
	{
		MessageSystem.Register<AddGold>(OnAddGold);
	}

	private void OnAddGold(AddGold message)
	{
		Gold += message.Amount;
		TotalGoldThisSprint += message.Amount;
	}

	public void AddConsumable(string itemTypeId)
	{
		consumables.Add(itemTypeId);
	}

	/// <summary>
	/// Moves the gold and items picked up into the vault; returns the gold moved.
	/// </summary>
	public int CashIn()
	{
		GoldAtLastCashIn = Gold;
		Gold = 0;
		if (GoldAtLastCashIn > 0)
		{
			IdentityHandler.Vault.Credit("SprintGold", (uint)GoldAtLastCashIn);
		}
		for (int i = 0; i < consumables.Count; i++)
		{
			IdentityHandler.Vault.Give(consumables[i], 1, true);
		}
		consumables.Clear();
		return GoldAtLastCashIn;
	}

	public void Reset()
	{
		Gold = 0;
		GoldAtLastCashIn = 0;
		TotalGoldThisSprint = 0;
		TimeInSprint = 0f;
		consumables.Clear();
	}
}
