using System;
using ElvaRen.Framework;
using FyberPlugin;
using static ElvaRen.Messages.Tentacles2Touch.AdMessages;
using static ElvaRen.Messages.Tentacles2Touch.Analytics;

/// <summary>
/// Shows rewarded videos through Fyber. When no ad has arrived the answer comes at once, so
/// nobody waits for an ad that is not there.
/// </summary>
public class AdHandler : MonoSingleton<AdHandler>
{
	public bool IsRewardedAdReady
	{
		get { return MonoSingleton<FyberHandler>.Instance.IsRewardedAdReady; }
	}

	public void ShowAd(Action<AdStatus> callback)
	{
		if (!IsRewardedAdReady)
		{
			callback(AdStatus.ERROR);
			return;
		}
		MessageSystem.Send(new OnAdShow());
		MonoSingleton<FyberHandler>.Instance.ShowRewardedVideo(callback);
	}

	/// <summary>
	/// The hammer goes into the vault only for a video watched to its end.
	/// </summary>
	public void WatchAdForReward(ItemTypeHammer hammer, Action<bool> done)
	{
		ShowAd(status =>
		{
			bool watched = status == AdStatus.OK;
			if (watched)
			{
				IdentityHandler.Vault.Give(hammer.BrainCloudKey, hammer.Quantity, true);
				MessageSystem.Send(new AdShown(hammer, true));
			}
			done(watched);
		});
	}
}
