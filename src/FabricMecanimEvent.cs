/*
 * Declares the serializable entry that pairs an animation clip and a point given as a percent of
 * the clip (0 to 100) with an audio trigger; FabricAnimationEvent reads these entries.
 * FabricMecanimEvent holds an Animator, a layer index and a list of such entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class FabricAnimationEventEntry
{
    public AnimationClip clip;
    [Range(0f, 100f)]
    public float eventTime;

    public FabricAudioEventTrigger audioEvent;

    /// <summary>
    /// Holds the previous frame's playback percent, written at runtime by FabricAnimationEvent.
    /// </summary>
    [HideInInspector]
    public float lastPlayback;
    public float playbackInterval = 0.2f;
}

public class FabricMecanimEvent : MonoBehaviour
{
    private class AnimationClipEventList
    {
        public float LastTime;
        public readonly LinkedList<FabricAnimationEventEntry> EventEntries = new LinkedList<FabricAnimationEventEntry>();
    }

    public Animator animator;
    public int animationLayer = 0;
    public FabricAnimationEventEntry[] audioEvents;
    public bool debug;

    void Start()
    {
    }

    void Update()
    {
    }
}
