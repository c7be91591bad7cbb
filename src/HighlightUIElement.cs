/*
 * Lets UI elements be highlighted through a shared reference object rather than direct links.
 * Enabled elements register in a static dictionary keyed by their reference, and the static
 * StartHighlight/StopHighlight forward to every element registered under that key. Each element
 * shows its highlight object, plays or stops its animation and posts audio events, and Update ends
 * a timed highlight once enough time has accumulated.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HighlightUIElement : MonoBehaviour {
    [SerializeField]
    private RealTimeAnimation _highlightAnimation;
    [SerializeField]
    private UnityEngine.Object _highlightReference;
    [SerializeField]
    private GameObject _highlightObject;

    public FabricAudioEventTrigger StartHighlightAudio;
    public FabricAudioEventTrigger StopHighlightAudio;

    private bool _isHighlighted;
    private float _highlightTime;
    private float _highlightDuration = -1;

    /// <summary>
    /// Static, so the lookup is shared by every instance; disabling removes an element from its
    /// list but leaves the key, possibly with an empty list.
    /// </summary>
    private static readonly Dictionary<UnityEngine.Object, List<HighlightUIElement>> _highlightsDict = new Dictionary<UnityEngine.Object, List<HighlightUIElement>>();

    public bool IsHighlighted { get { return _isHighlighted; } }

    public float HighlightDuration { get { return _highlightDuration; } }

    public void UpdateHighlightReference(Object newReference)
    {
        // A null reference is ignored and the current registration kept.
        if (newReference == null) return;
        // Leaves the old list first so the element is not registered under two keys; if inactive,
        // registration waits for the next OnEnable.
        if (_highlightReference != null && _highlightsDict.ContainsKey(_highlightReference))
        {
            _highlightsDict[_highlightReference].Remove(this);
        }

        _highlightReference = newReference;
        if (gameObject.activeInHierarchy)
            OnEnable();
    }

    void OnEnable()
    {
        if (_highlightReference == null) return;

        if (!_highlightsDict.ContainsKey(_highlightReference))
        {
            _highlightsDict.Add(_highlightReference, new List<HighlightUIElement>());
        }

        _highlightsDict[_highlightReference].Add(this);
    }

    void OnDisable()
    {
        if (_highlightReference != null && _highlightsDict.ContainsKey(_highlightReference))
        {
            _highlightsDict[_highlightReference].Remove(this);
        }
    }

    public static void StartHighlight(Object reference, float duration = -1)
    {
        // An unregistered key logs an error, while a key whose list is empty silently does
        // nothing.
        if (_highlightsDict.ContainsKey(reference))
        {
            foreach (var highlight in _highlightsDict[reference])
            {
                highlight.StartHighlight(duration);
            }
        }
        else
        {
            Log.Error("Missing ui highlight ref: " + reference.ToString(), reference);
        }
    }

    public static void StopHighlight(Object reference)
    {
        if (_highlightsDict.ContainsKey(reference))
        {
            foreach (var highlight in _highlightsDict[reference])
            {
                highlight.StopHighlight();
            }
        }
        else
        {
            Log.Error("Missing ui highlight ref: " + reference.ToString(), reference);
        }
    }

    void Update()
    {
        if(_isHighlighted)
        {
            _highlightTime += TimeUtils.deltaTimeIgnoreTimescale;

            // A duration of -1 means no timeout; with duration 3, highlighting stops on the first
            // frame the accumulated time reaches 3.
            if (_highlightDuration != -1 && _highlightTime >= _highlightDuration)
                StopHighlight();
        }
    }

    public void StartHighlight(float duration)
    {
        _isHighlighted = true;
        // Restarting an active highlight resets its timer and replaces its duration.
        _highlightTime = 0;
        _highlightDuration = duration;

        StartHighlightAudio.PostEvent();

        if (_highlightObject != null) _highlightObject.SetActive(true);
        if (_highlightAnimation != null) _highlightAnimation.PlayClip();
        else Log.Error("Missing highlight animation: " + name, this); 
    }

    public void StopHighlight()
    {
        _isHighlighted = false;
        StopHighlightAudio.PostEvent();

        if(_highlightObject != null) _highlightObject.SetActive(false);
        if (_highlightAnimation != null) _highlightAnimation.Stop();
        else Log.Error("Missing highlight animation: " + name, this);   
    }
}
