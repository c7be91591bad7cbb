// Stand-in for the Fyber ads SDK (FyberPlugin). It answers as a device with no network: the SDK starts, the
// install report goes nowhere, every ad request fails through FyberCallback.RequestFail and every virtual
// currency request through FyberCallback.VirtualCurrencyError, so no ad becomes available. Only a test's own
// call sets FyberCallback.AdFinish: ad requests are then answered with an ad that, once started, finishes with that
// status on the next frame.
using System;

namespace FyberPlugin
{
	public enum AdFormat
	{
		REWARDED_VIDEO,
		INTERSTITIAL,
		OFFER_WALL,
	}

	public enum AdStatus
	{
		OK,
		ERROR,
	}

	public class Settings
	{
	}

	public class RequestError
	{
		public string Description { get; internal set; }
	}

	public class VirtualCurrencyResponse
	{
		public double DeltaOfCoins { get; internal set; }
	}

	public class VirtualCurrencyErrorResponse
	{
		public string Type { get; internal set; }
		public string Code { get; internal set; }
		public string Message { get; internal set; }
	}

	public class AdResult
	{
		public AdFormat AdFormat { get; internal set; }
		public AdStatus Status { get; internal set; }
		public string Message { get; internal set; }

		public override string ToString()
		{
			return AdFormat + " " + Status + " " + Message;
		}
	}

	/// <summary>An ad ready to show; the SDK hands one out through AdAvailable, only when a test has set one.</summary>
	public class Ad
	{
		internal AdStatus finish;

		public AdFormat AdFormat { get; internal set; }

		/// <summary>The ad plays: it finishes on the next frame.</summary>
		public void Start()
		{
			new UnityEngine.GameObject("Ad playing").AddComponent<AdPlaying>().result = new AdResult { AdFormat = AdFormat, Status = finish, Message = "Ad closed" };
		}
	}

	class AdPlaying : UnityEngine.MonoBehaviour
	{
		internal AdResult result;

		void Update()
		{
			FyberCallback.FinishAd(result);
			Destroy(gameObject);
		}
	}

	public static class FyberCallback
	{
		/// <summary>Null, as with no network: no ad. Set only by a test's own call.</summary>
		public static AdStatus? AdFinish;

		public static event Action<Ad> AdAvailable;
#pragma warning disable 0067 // raised only when the network answers, which never happens here
		public static event Action<AdFormat> AdNotAvailable;
		public static event Action<RequestError> RequestFail;
		public static event Action<AdResult> AdFinished;
		public static event Action<VirtualCurrencyResponse> VirtualCurrencySuccess;
		public static event Action<VirtualCurrencyErrorResponse> VirtualCurrencyError;
		public static event Action<string> NativeError;
#pragma warning restore 0067

		internal static void AnswerRequest(AdFormat format)
		{
			if (AdFinish == null)
			{
				if (RequestFail != null) RequestFail(new RequestError { Description = "No network connection" });
			}
			else if (AdAvailable != null)
			{
				AdAvailable(new Ad { AdFormat = format, finish = AdFinish.Value });
			}
		}

		internal static void FailCurrencyRequest()
		{
			if (VirtualCurrencyError != null) VirtualCurrencyError(new VirtualCurrencyErrorResponse { Type = "ERROR_NO_INTERNET_CONNECTION", Code = "", Message = "No network connection" });
		}

		internal static void FinishAd(AdResult result)
		{
			if (AdFinished != null) AdFinished(result);
		}
	}

	public static class FyberLogger
	{
		public static void EnableLogging(bool shouldLog)
		{
		}
	}

	public class Fyber
	{
		public static Fyber With(string appId)
		{
			return new Fyber();
		}

		public Fyber WithSecurityToken(string securityToken)
		{
			return this;
		}

		public Fyber WithUserId(string userId)
		{
			return this;
		}

		public Settings Start()
		{
			return new Settings();
		}
	}

	public class InstallReporter
	{
		public static InstallReporter Create(string appId)
		{
			return new InstallReporter();
		}

		/// <summary>The report cannot be sent without a network; the SDK drops it silently.</summary>
		public void Report()
		{
		}
	}

	/// <summary>The SDK's request builders: an ad request fails through FyberCallback.RequestFail unless a test set an ad.</summary>
	public abstract class Requester<T> where T : Requester<T>, new()
	{
		internal AdFormat format;

		public static T Create()
		{
			return new T();
		}

		public virtual void Request()
		{
			FyberCallback.AnswerRequest(format);
		}
	}

	public class VirtualCurrencyRequester : Requester<VirtualCurrencyRequester>
	{
		public VirtualCurrencyRequester ForCurrencyId(string currencyId)
		{
			return this;
		}

		public VirtualCurrencyRequester NotifyUserOnReward(bool notify)
		{
			return this;
		}

		public override void Request()
		{
			FyberCallback.FailCurrencyRequest();
		}
	}

	public class RewardedVideoRequester : Requester<RewardedVideoRequester>
	{
		public RewardedVideoRequester()
		{
			format = AdFormat.REWARDED_VIDEO;
		}

		public RewardedVideoRequester NotifyUserOnCompletion(bool notify)
		{
			return this;
		}
	}

	public class OfferWallRequester : Requester<OfferWallRequester>
	{
		public OfferWallRequester()
		{
			format = AdFormat.OFFER_WALL;
		}
	}

	public class InterstitialRequester : Requester<InterstitialRequester>
	{
		public InterstitialRequester()
		{
			format = AdFormat.INTERSTITIAL;
		}
	}
}
