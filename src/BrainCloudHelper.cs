using System;
using System.Collections.Generic;
using ElvaRen.Framework;
using JsonFx.Json;

/// <summary>
/// The game's requests to brainCloud beyond the sign-in: the server's clock and the player state
/// the server keeps.
/// </summary>
public class BrainCloudHelper : MonoSingleton<BrainCloudHelper>
{
	/// <summary>
	/// The vault data as brainCloud last reported it; null when none was read since the vault last
	/// changed.
	/// </summary>
	public string CloudPlayerState { get; set; }

	/// <summary>
	/// Takes the server's vault data into the save game, so the vault counts the coins the server
	/// counts.
	/// </summary>
	public void FixCoinsFromBrainCloud()
	{
		if (CloudPlayerState != null)
		{
			SaveGame game = MonoSingleton<SessionHandler>.Instance.SaveGame;
			game.VaultData = CloudPlayerState;
			IdentityHandler.Vault.Load(game);
		}
	}

	/// <summary>
	/// Asks brainCloud for its clock, which answers in milliseconds since 1970 (UTC); a failed
	/// request answers false.
	/// </summary>
	public void GetBrainCloudTime(Action<bool, DateTime> callback, bool silent)
	{
		BrainCloudWrapper.GetBC().TimeService.ReadServerTime((response, cbObject) =>
		{
			Dictionary<string, object> answer = (Dictionary<string, object>)JsonReader.Deserialize(response);
			long milliseconds = Convert.ToInt64(((Dictionary<string, object>)answer["data"])["server_time"]);
			callback(true, new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(milliseconds));
		}, (status, reasonCode, error, cbObject) => callback(false, DateTime.UtcNow));
	}
}
