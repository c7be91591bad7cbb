/*
 * Handles item pickups by type ID. When a flight starts, it blocks the pickup if only one is
 * allowed and the vault already has that type, and it posts an info message in every case. On
 * landing, the item goes to the vault or to the sprint session.
 */
using ElvaRen.Framework;
using ElvaRen.Messages.Tentacles2Touch;
using ElvaRen.Tentacles2Touch;
using UnityEngine;

public class ItemPickup : MonoBehaviour {
	public bool ToVaultImmediatly;

	public string typeID = "Egg_Rainbow";
	public bool onlyAllowOne = true;

	private void OnStartFlyToLemmy()
	{
		if (onlyAllowOne)
		{
			if (IdentityHandler.Vault.Has(typeID))
			{
				// BasePickup checks this flag right after this message, so setting it here cancels
				// the flight and plays the can't-pickup reaction.
				this.GetComponent<BasePickup>().disallowPickup = true;
				MessageSystem.Send<InGameInfo.AllreadyOwnInfo> (new InGameInfo.AllreadyOwnInfo(typeID));
			}
			else
			{
				MessageSystem.Send<InGameInfo.PickedUpItemInfo>(new InGameInfo.PickedUpItemInfo(typeID));
			}
		}
		else
		{
			MessageSystem.Send<InGameInfo.PickedUpItemInfo>(new InGameInfo.PickedUpItemInfo(typeID));
		}
	}

	private void OnPickup()
	{
		if (ToVaultImmediatly)
		{
			IdentityHandler.Vault.Give(typeID, 1, true);
		}
		else
		{
			SessionHandler.SprintSession.AddConsumable(typeID);
		}
	}
}
