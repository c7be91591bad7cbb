/*
 * Shows which social accounts the player is connected to by switching between four mutually
 * exclusive UI roots. Refresh asks the identity handler about Game Center and Facebook, fills the
 * name labels, and then picks one of four FSM states. Each state's enter callback activates
 * exactly one of the four GameObjects and hides the other three. Refresh runs when the widget is
 * enabled and again after every ConnectionSucceeded or ConnectionFailed message. The Facebook
 * buttons only send a Connect request, so the display changes only after the resulting message
 * comes back.
 */
using UnityEngine;
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;
using ElvaRen.Messages.Tentacles2Touch;
using static ElvaRen.Messages.Tentacles2Touch.SocialMessages;
using System;
using Assets.Code.Framework.Social;

public class ConnectionWidget : FSMMonoBehaviour {
	
	/// <summary>
	/// The four states cover every combination of the two connection flags, so Refresh always lands
	/// in exactly one of them.
	/// </summary>
	FSMState ConnectedOnlyGameCenter;
	FSMState ConnectedOnlyFacebook;
	FSMState ConnectedGameCenterAndFacebook;
	FSMState NotConnected;

    public GameObject ConnectedGameCenterGO;
    public GameObject ConnectedFacebookGO;
    public GameObject ConnectedBothGO;
    public GameObject NotConnectedGO;

    public UILabel[] GamecenterNames;
    public UILabel[] FacebookNames;

	
	// Use this for initialization
	void Awake () {
        // States must be created before any Refresh, because ChangeState needs them; OnEnable runs
        // Refresh.
        ConnectedOnlyGameCenter = AddStateToList("ConnectedOnlyGameCenter", null, ConnectedOnlyGameCenterEnter, ConnectedOnlyGameCenterExit);
        ConnectedOnlyFacebook = AddStateToList("ConnectedOnlyFacebook", null, ConnectedOnlyFacebookEnter, ConnectedOnlyFacebookExit);
        ConnectedGameCenterAndFacebook = AddStateToList("ConnectedGameCenterAndFacebook", null, ConnectedGameCenterAndFacebookEnter, ConnectedGameCenterAndFacebookExit);
        NotConnected = AddStateToList("Connected", null, NotConnectedEnter, NotConnectedExit);
		
		MessageSystem.Register<ConnectionSucceeded>(OnConnectionSucceded, gameObject);

        // Every button in the array gets the same handler, so any number of Facebook connect
        // buttons can share this widget.
        foreach (var item in Buttons_ConnectToFacebook)
        {
            item.onClick.Add(new EventDelegate(OnConnectToFacebookClick));
        }

        //Set The Google Connected Sprite
        for (int i = 0; i < NativeConnectedSprites.Length; i++)
        {
            NativeConnectedSprites[i].spriteName = GoogleConnectedSprite;
        }
	}
	
    public UIButton[] Buttons_ConnectToFacebook;
    public UISprite[] NativeConnectedSprites;
    public string GoogleConnectedSprite;
    public string GameCenterConnectedSprite;

    void OnConnectToFacebookClick()
    {
        MessageSystem.Send(new Connect(SocialAccount.Facebook));
    }

    protected override void OnEnable()
    {
        // Failures also trigger a Refresh, so the UI falls back to the real connection state after
        // a failed attempt.
        MessageSystem.Register<ConnectionFailed>(OnConnectionFailed);
        MessageSystem.Register<ConnectionSucceeded>(OnConnectionSucceded, gameObject);

        // Refreshing on enable catches connection changes that happened while the widget was
        // disabled and not listening.
        Refresh();
    }

    public void Refresh()
    {
        // Both flags are read once up front, so the labels and the chosen state come from the same
        // snapshot.
        bool connectedGamecenter = MonoSingleton<IdentityHandler>.Instance.IsConnectedTo(SocialAccount.GameCenter);
        bool connectedFacebook = MonoSingleton<IdentityHandler>.Instance.IsConnectedTo(SocialAccount.Facebook);

        if (connectedFacebook)
        {
            for (int i = 0; i < FacebookNames.Length; i++)
            {
                // When no Facebook name is cached, each label issues its own profile request and
                // fills itself when the callback arrives, so the label stays unchanged until then.
                if (String.IsNullOrEmpty(FacebookHelper.Name))
                {
                    // Copying i into idx gives each callback its own index; without the copy, each
                    // lambda would share the loop variable.
                    int idx = i;
                    MonoSingleton<FacebookHelper>.Instance.GetProfile((name) =>
                    {
                        FacebookNames[idx].text = name;
                    });
                }
                else
                {
                    FacebookNames[i].text = FacebookHelper.Name;
                }
            }
        }
        if (connectedGamecenter)
        {
            for (int i = 0; i < GamecenterNames.Length; i++)
            {
                GamecenterNames[i].text = Social.localUser.userName;
            }
        }

        if (connectedGamecenter && connectedFacebook)
        {
            ChangeState(ConnectedGameCenterAndFacebook);
        }
        else if (connectedGamecenter && !connectedFacebook)
        {
            ChangeState(ConnectedOnlyGameCenter);
        }
        else if (!connectedGamecenter && connectedFacebook)
        {
            ChangeState(ConnectedOnlyFacebook);
        }
        else
        {
            ChangeState(NotConnected);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        MessageSystem.UnRegister<ConnectionFailed>(OnConnectionFailed);
        MessageSystem.UnRegister<ConnectionSucceeded>(OnConnectionSucceded);
    }

    void OnConnectionSucceded(ConnectionSucceeded obj)
    {
        Refresh();
    }

    void OnConnectionFailed(ConnectionFailed obj)
    {
        Refresh();
    }

    /// <summary>
    /// Each enter callback sets all four roots, so the result does not depend on which state came
    /// before; the exit callbacks are empty.
    /// </summary>
    void NotConnectedEnter()
	{
        ConnectedGameCenterGO.SetActive(false);
        ConnectedFacebookGO.SetActive(false);
        ConnectedBothGO.SetActive(false);
        NotConnectedGO.SetActive(true);
	}
	
	void NotConnectedExit()
	{
	}
	
	
	void ConnectedOnlyGameCenterEnter()
	{
        ConnectedGameCenterGO.SetActive(true);
        ConnectedFacebookGO.SetActive(false);
        ConnectedBothGO.SetActive(false);
        NotConnectedGO.SetActive(false);
	}
	
	void ConnectedOnlyGameCenterExit()
	{
	}
	
	void ConnectedGameCenterAndFacebookEnter()
	{
        ConnectedGameCenterGO.SetActive(false);
        ConnectedFacebookGO.SetActive(false);
        ConnectedBothGO.SetActive(true);
        NotConnectedGO.SetActive(false);
	}
	
	void ConnectedGameCenterAndFacebookExit()
	{
	}
	void ConnectedOnlyFacebookEnter()
	{
        ConnectedGameCenterGO.SetActive(false);
        ConnectedFacebookGO.SetActive(true);
        ConnectedBothGO.SetActive(false);
        NotConnectedGO.SetActive(false);
	}
	
	void ConnectedOnlyFacebookExit()
	{
	}
}
