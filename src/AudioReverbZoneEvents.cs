/*
 * Every frame, each zone checks whether the audio listener is within its reverb zone's min
 * distance and counts that as being inside it. A static list shared by all instances makes OnEnter
 * post only when the first zone is entered, and OnExit only when the last one is left. While an
 * instance is inside, it stays registered for LemmyDeath. That message, like disabling the
 * component, forces an exit.
 */
using System.Collections.Generic;
using UnityEngine;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using ElvaRen.Framework;

/// <summary>
/// Imitates the <see cref="AudioReverbZone"/> functionality to be able to call FSMs on enter/exit.
/// </summary>
[RequireComponent(typeof(AudioReverbZone))]
public class AudioReverbZoneEvents : MonoBehaviour
{
    #region Static

    /// <summary>
    /// Shared by all instances and holding each zone the listener is currently inside, so
    /// overlapping zones behave as one region for the enter and exit events.
    /// </summary>
    private static List<AudioReverbZoneEvents> _insideTriggers = new List<AudioReverbZoneEvents>();

    private static bool _isInsideAny
    {
        get { return _insideTriggers.Count > 0; }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Max distance from <see cref="FabricAudioManager.ListenerTransform"/>.
    /// </summary>
    public float Distance
    {
        get
        {
            if (_reverbZone == null)
            {
                // Fetched lazily when the serialized reference was left empty.
                _reverbZone = GetComponent<AudioReverbZone>();
            }
            return _reverbZone.minDistance;
        }
    }

    #endregion

    #region Public members

    public FabricAudioEventTrigger OnEnter;

    public FabricAudioEventTrigger OnExit;

    #endregion

    #region Private members

    private bool _isInsideThis;
    [SerializeField]
    private AudioReverbZone _reverbZone;

    #endregion

    #region Methods

    private void OnDisable()
    {
        Exit();
    }

    private void OnLemmyDeath(LemmyDeath message)
    {
        Exit();
    }

    private void Update()
    {
        float sqrDistance = (FabricAudioManager.ListenerTransform.position - transform.position).sqrMagnitude;

        // Squared values avoid a square root; for example, minDistance 10 gives a threshold of 100
        // for sqrDistance.
        if (sqrDistance <= Distance * Distance)
        {
            Enter();
        }
        else
        {
            Exit();
        }
    }

    private void Enter()
    {
        if (!_isInsideThis)
        {
            // The list is checked before this zone adds itself, so a zone entered while another is
            // active posts nothing.
            if (!_isInsideAny)
            {
                OnEnter.PostEvent(this.gameObject);
            }

            // Registered only while inside; Exit unregisters, so a death message reaches only
            // zones the listener is in.
            MessageSystem.Register<LemmyDeath>(OnLemmyDeath, gameObject);

            _insideTriggers.Add(this);
            _isInsideThis = true;
        }
    }

    private void Exit()
    {
        if (_isInsideThis)
        {
            // Removal comes before the emptiness check so the last zone to exit sees an empty list
            // and posts OnExit.
            _insideTriggers.Remove(this);
            _isInsideThis = false;
            MessageSystem.UnRegister<LemmyDeath>(OnLemmyDeath);

            if (!_isInsideAny)
            {
                OnExit.PostEvent(this.gameObject);
            }
        }
    }

    #endregion
}
