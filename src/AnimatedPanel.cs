/*
 * Shows and hides a UIPanel's GameObject as a small state machine, with optional open and close
 * clips played through RealTimeAnimation or legacy Animation. Open and Close set Opening or
 * Closing, post audio events, run callbacks, broadcast messages and notify a PlayMaker FSM. They
 * then either start a clip or finish in the same call. Update polls IsPlayingAnimation and calls
 * OpenEnd or DoClose once the clip stops. Any deactivation goes through OnDisable, which forces
 * Closed. WantsRefresh defers a UIPanel.Refresh to LateUpdate.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class AnimatedPanel : MonoBehaviour
{
	[SerializeField] protected Animation _animation;
	
	public AnimationClip openClip;
	public AnimationClip closeClip;
	
    [SerializeField] protected RealTimeAnimation realtimeAnimation;

    public FabricAudioEventTrigger OnClosingAudioEvent;
    public FabricAudioEventTrigger OnClosedAudioEvent;
    public FabricAudioEventTrigger OnOpeningAudioEvent;
    public FabricAudioEventTrigger OnOpenAudioEvent;


    public bool getPanelToRefreshFromParent;
    private UIPanel panelToRefresh;


	public bool logOpenClose = false;

	/// <summary>
	/// Close clears onCloseStart after firing it, so handlers added here run for one close only.
	/// </summary>
	public event Action CloseStartEvent
	{
		add
		{
			onCloseStart += value;
		}
		remove
		{
			onCloseStart -= value;
		}
	}

	private Action onCloseStart;

	public event Action CloseEndEvent
	{
		add
		{
			onCloseEnd += value;
		}
		remove
		{
			onCloseEnd -= value;
		}
	}

	private Action onCloseEnd;

	public event Action OpenStartEvent
	{
		add
		{
			onOpenStart += value;
		}
		remove
		{
			onOpenStart -= value;
		}
	}

	private Action onOpenStart;

	public event Action OpenEndEvent
	{
		add
		{
			onOpenEnd += value;
		}
		remove
		{
			onOpenEnd -= value;
		}
	}
	
	private Action onOpenEnd;
	
	/// <summary>
	/// Invalid is the default before the first OnEnable. Initializing1 and Initializing2 count two
	/// Update frames before Update calls CloseImmidiate.
	/// </summary>
	protected enum PanelState
	{
		Invalid,
		Initializing1,
		Initializing2,
		Closed,
		Opening,
		Open,
		Closing
	}
	
	protected PanelState State { get; set; }

    public RealTimeAnimation RealTimeAnimation
    {
        get { return realtimeAnimation; }
    }
	
	public bool IsClosed
	{
		get { return State == PanelState.Closed; }
	}
	
	public bool IsClosing
	{
		get { return State == PanelState.Closing; }
	}

	public bool IsOpen
	{
		get { return State == PanelState.Open; }
	}

	public bool IsOpening
	{
		get { return State == PanelState.Opening; }
	}

	/// <summary>
	/// The flag stays set until a LateUpdate finds a panel to refresh.
	/// </summary>
	public bool WantsRefresh { private get; set; }

	protected virtual void Awake()
	{
		if (_animation == null)
		{
			_animation = GetComponent<Animation>();
		}
        if (realtimeAnimation == null && _animation != null)
        {
            realtimeAnimation = _animation.gameObject.GetComponent<RealTimeAnimation>();
        }
		if (targetFsm == null) {
			targetFsm = GetComponent<PlayMakerFSM>();
		}
	    // With getPanelToRefreshFromParent set, the lookup waits until Start and uses the parent's
	    // UIPanel.
	    if (panelToRefresh == null && !getPanelToRefreshFromParent) {
	        panelToRefresh = GetComponent<UIPanel>();
	    }
	}

	void OnEnable()
	{
        // A panel enabled without any earlier Open is treated as already open.
        if (State == PanelState.Invalid) {
            State = PanelState.Open;
        }
    }

    void Start() {
        if (panelToRefresh == null && getPanelToRefreshFromParent) {
            panelToRefresh = transform.parent.GetComponent<UIPanel>();
        }
    }
	
	void OnDisable()
	{
        if (State == PanelState.Initializing1 || State == PanelState.Initializing2) {
            gameObject.SetActive(false);
        }

		// This posts the closing sound only when the object was deactivated without going through
		// Close, since Close already moved the state to Closing.
		if (IsOpen || IsOpening) {
            OnClosingAudioEvent.PostEvent();
        }

        OnClosedAudioEvent.PostEvent();

		if (_animation != null) 
			_animation.Stop();
		
		// Any deactivation, including one started outside this class, ends in Closed.
		State = PanelState.Closed;

	}

	/// <summary>
	/// An inactive object gets no OnDisable from SetActive(false), so OnDisable is called directly
	/// to post audio and set Closed.
	/// </summary>
	public void CloseImmidiate()
	{
        if (!gameObject.activeInHierarchy) {
            OnDisable();
        }
        gameObject.SetActive(false);
	}

    protected void Update() {
        // The first Update moves to Initializing2 and the second closes, so the panel stays active
        // for two frames.
        if (State == PanelState.Initializing1) {
            State = PanelState.Initializing2;
        }else if(State == PanelState.Initializing2) {
            CloseImmidiate();
        }

		// Clips are polled rather than called back: once no clip is playing, the pending close or
		// open completes.
		if(IsClosing && !IsPlayingAnimation) 
		{
			DoClose();
		}

		if(IsOpening && !IsPlayingAnimation)
			OpenEnd();
	}

    protected void LateUpdate() {
        if (WantsRefresh) {
            if (panelToRefresh != null) {
                panelToRefresh.Refresh();
                WantsRefresh = false;
            }
        }
    }
	
	public void Close()
	{
		// Close is ignored on an inactive panel and while a close is already running.
		if (IsClosing || !gameObject.activeInHierarchy)
		{
			return;
		}

        // An open in progress is cut short and completed first, so open-end listeners still run
        // before closing starts.
        if (IsOpening) {
            StopClip();
            OpenEnd();
        }

		State = PanelState.Closing;

        OnClosingAudioEvent.PostEvent();

		if (logOpenClose) {
			Debug.Log(string.Format("Close panel {0}", name));
		}

		if (onCloseStart != null) {
			onCloseStart();
			onCloseStart = null;
		}

		SendToFsm("OnPanelClosing");

		// With no close clip or no animator, the panel closes within this call.
		if (!PlayCloseClip())
		{
            DoClose();
        }
	}

    protected void DoClose() {
        if (_animation != null)
        {
            _animation.Stop();
        }

        SendToFsm("OnPanelClosed");
        // SetActive(false) triggers OnDisable, which posts the closed sound and sets Closed before
        // onCloseEnd runs, so a listener may open the panel again.
        gameObject.SetActive(false);
        State = PanelState.Closed;

        if (onCloseEnd != null)
        {
            onCloseEnd();
        }
    }

    public void Open() {
        Open(null, false);
    }
	public void Open(Action onClosing, Action onOpenAnimDone = null)
	{
		Open(onClosing, false, onOpenAnimDone);
	}

    public void OpenImmidiate() {
        Open(null, true);
    }

    Action m_onOpenAnimDone;
    
    /// <summary>
    /// onClosing is added even when the call returns early because the panel is already open.
    /// m_onOpenAnimDone is replaced on every call.
    /// </summary>
    private void Open(Action onClosing, bool immidiate, Action onOpenAnimDone = null)
    {
        onCloseStart += onClosing;
        m_onOpenAnimDone = onOpenAnimDone;

        if (logOpenClose)
        {
            Debug.Log(string.Format("Open panel {0}", name));
        }

        if (State == PanelState.Open || State == PanelState.Opening)
        {
            return;
        }

        State = PanelState.Opening;

        // The object is activated before audio and callbacks so listeners see it active. OnEnable
        // leaves State alone because it is no longer Invalid.
        gameObject.SetActive(true);
        OnOpeningAudioEvent.PostEvent();

        if (onOpenStart != null)
        {
            onOpenStart();
        }

        BroadcastMessage("OnOpenPanelStart", SendMessageOptions.DontRequireReceiver);
        SendToFsm("OnOpenPanelStart");

        if (!PlayOpenClip(immidiate)) {
            OpenEnd();
        }
    }

    /// <summary>
    /// State is set to Open before callbacks so listeners already see IsOpen. At the end, the
    /// nearest UIScrollView above recomputes its bounds.
    /// </summary>
    private void OpenEnd() {
        State = PanelState.Open;
        OnOpenAudioEvent.PostEvent();
        if (onOpenEnd != null) {
            onOpenEnd();
        }

        if (m_onOpenAnimDone != null) {
            m_onOpenAnimDone();
        }

        BroadcastMessage("OnOpenPanelEnd", SendMessageOptions.DontRequireReceiver);
        SendToFsm("OnOpenPanelEnd");

        UIScrollView scroller = GetComponentInParent<UIScrollView>();
        if (scroller != null) {
            scroller.InvalidateBounds();
        }
                

    }

	public PlayMakerFSM targetFsm;
	
	protected void SendToFsm(string eventName) {
		if(targetFsm != null)
		        targetFsm.SendEvent(eventName);
	}
	
	/// <summary>
	/// RealTimeAnimation takes precedence when present, and its HasClip is used in place of
	/// isPlaying.
	/// </summary>
	protected bool IsPlayingAnimation
	{
		get
		{
            if (realtimeAnimation != null) {
                return realtimeAnimation.HasClip;
            }
			if (_animation != null) 
			{
			    return _animation.isPlaying;
			}
						
		    return false;
		}
	}
	
	/// <summary>
	/// The immediate open jumps to 0.95 as a fraction on RealTimeAnimation but as a time in seconds
	/// on legacy Animation. Returning true means Update will finish the open.
	/// </summary>
	protected bool PlayOpenClip(bool immidiate)
	{
		if (openClip != null)
		{
	        if (realtimeAnimation != null) {
                realtimeAnimation.PlayClip(openClip);
                if (immidiate) {
                    realtimeAnimation.SetFraction(0.95f);
                }                
	            return true;
	        }
			if (_animation != null) 
			{
				_animation.Play(openClip.name);
			    if (immidiate)
			    {
			        _animation[openClip.name].time = 0.95f;
			    }
			    return true;
			}
		}

		return false;
	}

	protected bool PlayCloseClip()
	{
		if (closeClip != null)
		{
	        if (realtimeAnimation != null) {
                realtimeAnimation.PlayClip(closeClip);
	            return true;
	        }
			if (_animation != null) 
			{
				_animation.Play(closeClip.name);
			    return true;
			}
		}

		return false;
	}
	
	/// <summary>
	/// Only one animator is stopped, preferring RealTimeAnimation, which matches the order in
	/// IsPlayingAnimation.
	/// </summary>
	protected void StopClip()
	{
        if (realtimeAnimation != null) {
            realtimeAnimation.Stop();
        }else if (_animation != null) {
            _animation.Stop();
        }
	}

}
