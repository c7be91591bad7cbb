/*
 * Plays a queue of clips on every listed Animation when activated, and posts audio events at the
 * start and once all the animations have stopped. Start adds each non-null clip to each animation
 * under its own name, which lets DoOnActivate cross-fade to the first clip and queue the rest by
 * name. UpdateAction polls isPlaying to detect completion, posts the completion event once per
 * activation, and can then reset the action.
 */
using UnityEngine;

public class StartAnimationAction : BaseAction
{
    public AnimationClip[] clipQueue;
    public float crossFade = 0;
    public FabricAudioEventTrigger OnActivateAudioEvent;
    public FabricAudioEventTrigger OnAnimationsCompleteAudioEvent;
    /// <summary>
    /// Cleared on each activation so that the completion event fires once per activation.
    /// </summary>
    private bool AnimationsCompletedAudioEventSent;
    public GameObject AudioGameObject;
    public Animation[] animations;
    public bool resetWhenAnimationsDone = false;

    protected override void Start()
    {
        base.Start();

        for (int i = 0; i < animations.Length; i++)
        {
            if (animations[i] != null)
            {
                for (int j = 0; j < clipQueue.Length; j++)
                {
                    if (clipQueue[j] != null)
                    {
                        animations[i].AddClip(clipQueue[j], clipQueue[j].name);
                    }
                }
            }
        }
    }

    protected override void DoOnActivate()
    {
        base.DoOnActivate();

        for (int i = 0; i < animations.Length; i++)
        {
            if (animations[i] != null)
            {
                // j counts the non-null clips handled so far, so null slots never decide which
                // clip comes first. For example, the queue [null, A, B] cross-fades to A and
                // queues B.
                int j = 0;
                for (int k = 0; k < clipQueue.Length; k++)
                {
                    if (clipQueue[k] != null)
                    {
                        if (j == 0)
                        {
                            animations[i].CrossFade(clipQueue[k].name, crossFade);
                        }
                        else
                        {
                            animations[i].CrossFadeQueued(clipQueue[k].name, crossFade);
                        }
                        j++;
                    }
                }

                // With no usable clips in the queue, the animation's default clip plays instead.
                if (j == 0)
                {
                    animations[i].Play();
                }

            }
        }
        OnActivateAudioEvent.PostEvent(AudioGameObject);
        AnimationsCompletedAudioEventSent = false;
    }

    protected override void UpdateAction(float deltaTime)
    {
        if (isActivated)
        {
            // Null entries count as finished; a single animation that is still playing is enough
            // to keep waiting.
            bool animationsComplete = true;
            for (int i = 0; i < animations.Length; i++)
            {
                if (animations[i] != null && animations[i].isPlaying == true)
                {
                    animationsComplete = false;
                    break;
                }
            }
            if (animationsComplete)
            {
                if (!AnimationsCompletedAudioEventSent)
                {
                    OnAnimationsCompleteAudioEvent.PostEvent(AudioGameObject);
                    AnimationsCompletedAudioEventSent = true;
                }
                // With resetWhenAnimationsDone set, Reset runs once every listed animation has
                // stopped.
                if(resetWhenAnimationsDone)
                    Reset();
            }
        }
    }
}
