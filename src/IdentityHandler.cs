using Assets.Code.Framework.Social;
using ElvaRen.Framework;
using UnityEngine;
using static ElvaRen.Messages.Tentacles2Touch.IdentityMessages;
using static ElvaRen.Messages.Tentacles2Touch.SocialMessages;
using static ElvaRen.Messages.Tentacles2Touch.WindowsMessages;

/// <summary>
/// Signs the player in when it is created or asked, and knows who the player is on each network.
/// Until a sign-in succeeds the player is the guest, the device's own brainCloud profile.
/// </summary>
public class IdentityHandler : MonoSingleton<IdentityHandler>
{
	public static readonly Vault Vault = new Vault();

	public static bool IsInitDone { get; private set; }

	public static Person Guest { get; private set; }

	public Person Me { get; set; }

	public bool IsConnected
	{
		get { return Me != Guest; }
	}

	public bool IsConnectedBrainCloud
	{
		get { return BrainCloudWrapper.GetBC().Authenticated; }
	}

	/// <summary>
	/// The vault starts from the local save; the platform sign-in is silent, so a player who never
	/// signed in is not asked. The network status is the server's.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(gameObject);
		Guest = new Person(BrainCloudWrapper.GetInstance().GetStoredProfileId(), "Guest", SocialAccount.None);
		Me = Guest;
		Vault.Load(MonoSingleton<SessionHandler>.Instance.SaveGame);
		MessageSystem.Register<Connect>(OnConnect, this);
		MessageSystem.Register<LogOff>(OnLogOff, this);
		MessageSystem.Register<RequestNetworkStatusChanged>(message => MessageSystem.Send(new NetworkStatusChanged(IsConnectedBrainCloud)), this);

		MonoSingleton<GooglePlayHelper>.Instance.Initialize();
		MonoSingleton<GooglePlayHelper>.Instance.Login(true, PlatformLoginDone);
	}

	/// <summary>
	/// Whatever the sign-ins gave, initialisation is done here; the player is the first account
	/// found signed in. The server login is done too, connected or not. A first login is one that
	/// made the brainCloud profile the device lacked.
	/// </summary>
	private void PlatformLoginDone(bool done)
	{
		Me = GetSocialId(SocialAccount.GooglePlayGames) ?? GetSocialId(SocialAccount.Facebook) ?? Guest;
		MessageSystem.Send(new LiftLoginDone());
		Debug.Log("IdentityHandler: signed in as " + Me.Network + ", brainCloud " + (IsConnectedBrainCloud ? "connected" : "not connected"));

		IsInitDone = true;
		MessageSystem.Send(new IdentityInitDone(IsConnectedBrainCloud && string.IsNullOrEmpty(Guest.Id)));
	}

	/// <summary>
	/// Signs in to the network asked for; Game Center stands for the platform's game service, and
	/// no other network can be signed in to here.
	/// </summary>
	private void OnConnect(Connect message)
	{
		SocialAccount network = message.Network;
		switch (network)
		{
			case SocialAccount.Facebook:
				MonoSingleton<FacebookHelper>.Instance.Login((done, result) => LoginDone(network, result != null && result.Cancelled));
				break;
			case SocialAccount.GameCenter:
			case SocialAccount.GooglePlayGames:
				MonoSingleton<GooglePlayHelper>.Instance.Login(false, done => LoginDone(network, false));
				break;
			default:
				LoginDone(network, false);
				break;
		}
	}

	/// <summary>
	/// The helpers report done even when nobody signed in, so the network is asked who is.
	/// </summary>
	private void LoginDone(SocialAccount network, bool cancelled)
	{
		Person me = GetSocialId(network);
		if (me == null)
		{
			MessageSystem.Send(new ConnectionFailed(network, cancelled ? ConnectionFailed.FailedReason.CancelledByUser : ConnectionFailed.FailedReason.Failed));
			return;
		}
		Me = me;
		MessageSystem.Send(new ConnectionSucceeded(me));
	}

	/// <summary>
	/// Only Facebook can be left; the player falls back to the platform's account or the guest.
	/// </summary>
	private void OnLogOff(LogOff message)
	{
		if (message.Network == SocialAccount.Facebook)
		{
			MonoSingleton<FacebookHelper>.Instance.LogoutFacebook();
		}
		MessageSystem.Send(new Disconnected());
	}

	public bool IsConnectedTo(SocialAccount account)
	{
		return GetSocialId(account) != null;
	}

	/// <summary>
	/// The player as the network knows them, or null when not signed in there. Game Center stands
	/// for the platform's game service.
	/// </summary>
	public Person GetSocialId(SocialAccount account)
	{
		switch (account)
		{
			case SocialAccount.Facebook:
				if (MonoSingleton<FacebookHelper>.Instance.IsLoggedIn)
				{
					return Person.GetPerson(FacebookHelper.UserID) ?? new Person(FacebookHelper.UserID, FacebookHelper.Name, SocialAccount.Facebook);
				}
				break;
			case SocialAccount.GameCenter:
			case SocialAccount.GooglePlayGames:
				if (Social.localUser.authenticated)
				{
					return Person.CreateFromUnitySocialUser(Social.localUser);
				}
				break;
		}
		return null;
	}

	public bool IsThisMe(Person person)
	{
		return person != null && person.Id == Me.Id;
	}
}
