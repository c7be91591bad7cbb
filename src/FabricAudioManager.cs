/*
 * A singleton MonoBehaviour that wraps Fabric's managers for the game. Awake settles which
 * instance survives and creates a child AudioListener, and LateUpdate then places that listener
 * ahead of the main camera. Start registers message handlers for volume, time, focus and restart
 * messages. It then marks the manager initialized, runs a one-shot init callback, and applies the
 * saved music and sound on/off state. Static helpers forward events and parameters to Fabric's
 * EventManager when an instance exists. A separate static owner list lets several objects mute
 * global audio at once.
 */
using System.Collections.Generic;
using Fabric;
using ElvaRen.Framework;
using ElvaRen.Framework.Fabric;
using UnityEngine;
using System;
using ElvaRen.Messages.Tentacles2Touch;
using SetMusicVolume = ElvaRen.Messages.Fabric.VolumeMessages.SetMusicVolume;
using SetSFXVolume = ElvaRen.Messages.Fabric.VolumeMessages.SetSFXVolume;
using UpdateVolumeSettings = ElvaRen.Messages.Fabric.VolumeMessages.UpdateVolumeSettings;
using MusicVolumeChanged = ElvaRen.Messages.Fabric.VolumeMessages.MusicVolumeChanged;
using SoundVolumeChanged = ElvaRen.Messages.Fabric.VolumeMessages.SoundVolumeChanged;
using RestartedFromLayer = ElvaRen.Messages.Tentacles2Touch.SessionMessages.RestartedFromLayer;
using FocusGained = ElvaRen.Messages.Tentacles2Touch.GraphicsMessages.FocusGained;
using FocusLost = ElvaRen.Messages.Tentacles2Touch.GraphicsMessages.FocusLost;

/** <summary> FabricAudioManager wraps Fabric's managers with some added helper functions.
* </summary>
*/
public class FabricAudioManager : MonoBehaviour
{	
	/** <summary> FabricAudioManager is a singleton. </summary>
	*/
	private static FabricAudioManager _instance;

    /// <summary>
    /// Set only at the end of Start; until then disableEventPosting reports false.
    /// </summary>
    private static bool _isInitialized = false;

	/** <summary> Fabric's event Manager. </summary>
	*/
	public EventManager eventManager;

	/** <summary> Fabric's manager. </summary>
	*/
	public FabricManager fabricManager;

    public bool _disableEventPosting = false;

    public static bool disableEventPosting
    {
        get
        {
            // Before Start completes, posting is never blocked, even if the inspector flag is set.
            if (!isInitialized)
            {
                return false;
            }

            return Instance._disableEventPosting;
        }
    }

    /** <summary> The master sfx mixer output. </summary>
	 */
    public GroupComponent sfx;
    
    /** <summary> The master music mixer output. </summary>
	 */
    public GroupComponent music;

    /** <summary> The sfx mixer's volume. </summary>
	 */
    public GroupComponent sfxVolume;

    /** <summary> The music mixer's volume. </summary>
	 */
    public GroupComponent musicVolume;

    public FabricAudioEventTrigger TimeStoppedEvent;
    public FabricAudioEventTrigger TimeStartedEvent;
    public FabricAudioEventTrigger FocusLostEvent;
    public FabricAudioEventTrigger FocusGainedEvent;
    public FabricAudioEventTrigger RestartFromLayerEvent;

	/// <summary>
	/// Distance in world units in front of the input camera where the listener is placed each
	/// LateUpdate.
	/// </summary>
	[SerializeField]
	private float boomStickDistance = 50f;

	/// <summary>
	/// Marks an instance that yields to a newer one in Awake instead of destroying it.
	/// </summary>
	private bool createdFromResources = false;

	private AudioListener _listener;
	private Transform _listenerTransform;

	public static bool isInitialized { get { return _isInitialized; } }
	public static bool HasInstance { get { return _instance != null; } }

	private static FabricAudioManager Instance { get { return _instance; } }
	public AudioListener Listener { get { return _listener; } }
	/// <summary>
	/// Caches the listener's transform on first access.
	/// </summary>
	public static Transform ListenerTransform { get { if (Instance._listenerTransform == null) { Instance._listenerTransform = Instance.Listener.transform; } return Instance._listenerTransform; } }

    /// <summary>
    /// Invoked once at the end of Start and then cleared; one assigned after that is not called by
    /// Start.
    /// </summary>
    public static Action initDoneCallback;

	/** <summary> Sets up the singleton and creates an audio listener that follows the main camera. </summary>
	*/
    private void Awake()
    {
		
        // With a duplicate, an instance flagged createdFromResources is destroyed and replaced by
        // this one; otherwise this newcomer destroys itself and the existing singleton stays.
        if (_instance != null)
        {
			if (_instance.createdFromResources)
			{
				Destroy(_instance.gameObject);
                
			}
			else
			{
				Destroy(this.gameObject);
				return;
			}
        }
		

		_instance = this;

		// The listener sits on a child object, so it survives scene loads along with this object.
		_listener = new GameObject().AddComponent<AudioListener>();
		_listener.transform.parent = this.transform; //add a listener with a child gameobject in fabric controller that follows the main camera
		_listener.gameObject.name = "AudioListener_FabricControlled";

		DontDestroyOnLoad(this.gameObject);
    }

    private void Start()
    {
        MessageSystem.Register<SetMusicVolume>(OnSetMusicVolume, gameObject);
        MessageSystem.Register<SetSFXVolume>(OnSetSFXVolume, gameObject);
        MessageSystem.Register<UpdateVolumeSettings>(OnUpdateVolumeSettings, gameObject);
        MessageSystem.Register<TimeMessages.TimeStopped>(TimeStopped, gameObject);
        MessageSystem.Register<TimeMessages.TimeStarted>(TimeStarted, gameObject);
        MessageSystem.Register<RestartedFromLayer>((RestartedFromLayer message) => { RestartFromLayerEvent.PostEvent(); }, gameObject);
        MessageSystem.Register<FocusGained>((FocusGained message) => { FocusGainedEvent.PostEvent(); }, gameObject);
        MessageSystem.Register<FocusLost>((FocusLost message) => { FocusLostEvent.PostEvent(); }, gameObject);

        // Set before the callback runs, so code inside it already sees the manager as initialized.
        _isInitialized = true;

        if (initDoneCallback != null)
        {
            initDoneCallback();
            initDoneCallback = null;
        }

        // Applies the saved on/off state, which also broadcasts both volume-changed messages.
        OnUpdateVolumeSettings(new UpdateVolumeSettings());
		
		
		
    }

    /// <summary>
    /// Backed by the save game. The setter saves immediately and, when a manager exists, sets music
    /// volume to 1 or 0.
    /// </summary>
    public static bool MusicOn
    {
        get { return SessionHandler.Instance.SaveGame.MusicOn; }
        set 
        {
            SessionHandler.Instance.SaveGame.MusicOn = value;
            SessionHandler.Instance.Save();

            if (HasInstance)
            {
                Instance.SetMusicVolume(value ? 1 : 0);
            }
        }
    }

    public static bool SfxOn
    {
        get { return SessionHandler.Instance.SaveGame.SoundOn; }
        set
        {
            SessionHandler.Instance.SaveGame.SoundOn = value;
            SessionHandler.Instance.Save();

            if (HasInstance)
            {
                Instance.SetSFXVolume(value ? 1 : 0);
            }
        }
    }

    private void TimeStopped(TimeMessages.TimeStopped message)
    {
        TimeStoppedEvent.PostEvent();
    }

    private void TimeStarted(TimeMessages.TimeStarted message)
    {
        TimeStartedEvent.PostEvent();
    }

    private void OnUpdateVolumeSettings(UpdateVolumeSettings message)
    {
        // Volumes here are binary: on maps to 1, off to 0.
        SetSFXVolume(SfxOn ? 1 : 0);
        SetMusicVolume(MusicOn ? 1 : 0);
    }

    private void OnSetMusicVolume(SetMusicVolume message)
    {
        SetMusicVolume(message.Volume);
    }

    /// <summary>
    /// Every music volume change, from messages or the property, passes through here, so listeners
    /// always get MusicVolumeChanged.
    /// </summary>
    private void SetMusicVolume(float volume)
    {
        musicVolume.Volume = volume;
        MessageSystem.Send<MusicVolumeChanged>(new MusicVolumeChanged(volume));
    }

    private void OnSetSFXVolume(SetSFXVolume message)
    {
        SetSFXVolume(message.Volume);
    }

    private void SetSFXVolume(float volume)
    {
        sfxVolume.Volume = volume;
        MessageSystem.Send<SoundVolumeChanged>(new SoundVolumeChanged(volume));
    }


	private void LateUpdate()
	{
		if (MainCamera.IsLoaded)
		{
			// Places the listener boomStickDistance units along the camera's forward, e.g. a
			// camera at the origin facing +Z with the default 50 puts it at (0,0,50).
			_listener.transform.position = MainCamera.Instance.InputCam.transform.position + MainCamera.Instance.InputCam.transform.forward * boomStickDistance;
			_listener.transform.rotation = MainCamera.Instance.InputCam.transform.rotation;
		}
		else
		{
			// With no camera loaded, the listener parks at the world origin with no rotation.
			_listener.transform.position = Vector3.zero;
			_listener.transform.rotation = Quaternion.identity;
		}
	}

    /// <summary>
    /// Muting is keyed by owner: each muter is recorded once, and global listener volume drops to
    /// 0.
    /// </summary>
    public static void MuteAudio(UnityEngine.Object muter)
    {
        if (!m_muters.Contains(muter))
        {
            m_muters.Add(muter);
        }
        AudioListener.volume = 0;
    }

    private static List<UnityEngine.Object> m_muters = new List<UnityEngine.Object>();
    /// <summary>
    /// Removes this muter and any muters destroyed since they muted, then restores volume 1 only
    /// when none remain. E.g. A and B mute, A unmutes: still silent; once B is destroyed, the next
    /// unmute call from anyone restores volume.
    /// </summary>
    public static void UnmuteAudio(UnityEngine.Object muter)
    {
        if (m_muters.Contains(muter))
        {
            m_muters.Remove(muter);
        }

        // The loop walks backwards so removals do not shift entries still to be checked; destroyed
        // Unity objects compare equal to null.
        for (int i = m_muters.Count - 1; i >= 0; i--)
        {
            if (m_muters[i] == null)
            {
                m_muters.Remove(m_muters[i]);
            }
        }

        if (m_muters.Count == 0)
        {
            AudioListener.volume = 1;
        }
    }

	/// <summary>
	/// Uses the event's name and silently does nothing without an instance.
	/// </summary>
	public static void SetParameter(Fabric.Event postedEvent, string _parameter, float _value, GameObject _gameObject)
	{
		
		if (Instance != null)
		{
            Instance.eventManager.SetParameter(postedEvent._eventName, _parameter, _value, _gameObject);
		}
	}

    public static void PostEvent(Fabric.Event postedEvent)
    {
		
        if (Instance != null)
        {
		
           bool eventPosted = Instance.eventManager.PostEvent(postedEvent, false);
               
            // A failed post is logged as a warning, not thrown.
            if (eventPosted == false)
            {
                Log.Warn("Not able to play event: " + Log.Category.Sound + "" + postedEvent.ToString());
			
            }
        }
    }
}
