using System;
using ElvaRen.Framework;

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
	/// Asks brainCloud for its clock. The request needs a brainCloud session; with none, as on a
	/// device with no account or no network, it fails through the callback.
	/// </summary>
	public void GetBrainCloudTime(Action<bool, DateTime> callback, bool silent)
	{
		callback(false, DateTime.UtcNow);
	}
}
