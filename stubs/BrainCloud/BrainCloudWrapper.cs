// Stand-in for the brainCloud client (the game's server; old singleton wrapper API). It answers as a device
// with no account and no network: never authenticated, no stored profile id, every request fails through
// its failure callback.
using BrainCloud;

public class BrainCloudWrapper
{
	static readonly BrainCloudWrapper instance = new BrainCloudWrapper();
	static readonly BrainCloudClient client = new BrainCloudClient();

	public static BrainCloudWrapper GetInstance()
	{
		return instance;
	}

	public static BrainCloudClient GetBC()
	{
		return client;
	}

	/// <summary>The profile id kept from the last authentication; there has been none.</summary>
	public string GetStoredProfileId()
	{
		return "";
	}
}

namespace BrainCloud
{
	public delegate void SuccessCallback(string jsonResponse, object cbObject);

	public delegate void FailureCallback(int status, int reasonCode, string jsonError, object cbObject);

	public class BrainCloudClient
	{
		public bool Authenticated
		{
			get { return false; }
		}

		public BrainCloudTime TimeService { get; } = new BrainCloudTime();
	}

	public class BrainCloudTime
	{
		/// <summary>No network: fails at once with the client's network error (status 900).</summary>
		public void ReadServerTime(SuccessCallback success, FailureCallback failure, object cbObject = null)
		{
			failure(900, 90001, "{\"status\":900,\"reason_code\":90001,\"status_message\":\"Network error\"}", cbObject);
		}
	}
}
