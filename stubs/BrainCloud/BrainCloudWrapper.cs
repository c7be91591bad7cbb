// Stand-in for the brainCloud client (the game's server; old singleton wrapper API). It answers as a device
// with no account and no network: never authenticated, no stored profile id.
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
	public class BrainCloudClient
	{
		public bool Authenticated
		{
			get { return false; }
		}
	}
}
