/*
 * Plays a clip on the object's Animation component at zero speed and advances it by hand from the
 * batcher's BatchUpdate, using unscaled time. Playback starts in Awake, or on each enable when
 * PlayOnEnabled is set. Disabling stops the animation. SetFraction scrubs within the current clip.
 */
using System;
using UnityEngine;
using ElvaRen.Framework;

[RequireComponent(typeof(Animation))]
public class RealTimeAnimation : BatchedBehavior<RealTimeAnimationBatcher, RealTimeAnimation>
{
	public AnimationClip playClip;
	
	[SerializeField] AnimationClip currentClip;
	AnimationState animationState;
	public bool randomizeStart;
	
	public float newTime;
	public bool PlayOnEnabled = false;
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
		
	public bool HasClip
	{
		get
		{
			return currentClip!=null;
		}
	}

	void Awake()
	{
		if( currentClip!=null && GetComponent<Animation>()!=null )
		{
			animationState = GetComponent<Animation>()[currentClip.name];
			GetComponent<Animation>().playAutomatically = false;
		}
		// With PlayOnEnabled false, the clip starts once here. Otherwise OnEnable starts it every
		// time the object is enabled.
		if( PlayOnEnabled == false )
		{
			AutoPlay();
		}
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		if( PlayOnEnabled == true )
		{
			AutoPlay();
		}
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
		if( GetComponent<Animation>() != null )
		{
			GetComponent<Animation>().Stop();
		}
	}

	void AutoPlay()
	{
		if ( playClip!=null ) 
		{
			PlayClip( playClip );
			if (randomizeStart)
			{
				animationState.time = UnityEngine.Random.Range(0, animationState.length);
			}
		}
	}
	
	public void BatchUpdate(float unscaledDeltaTime)
	{
		if( currentClip!=null && animationState != null )
		{
			float time = animationState.time;
			float length = animationState.length;
			newTime = time + unscaledDeltaTime;
			
			// Looping clips wrap. For example, length 2, time 1.9 and delta 0.3 give 2.2, which
			// wraps to 0.2.
			if (animationState.wrapMode == WrapMode.Loop && newTime > length)
			{
				newTime -= animationState.length;
			}
			
			newTime = Mathf.Min(newTime, length);
			
			// This uses the time before this step, so a once clip holds its last frame for one
			// update before it finishes. Finishing restores speed 1 and clears currentClip, which
			// stops further updates.
			if ((animationState.wrapMode == WrapMode.Once || animationState.wrapMode == WrapMode.Default) && time >= length)
			{
				animationState.speed = 1f;
				currentClip = null;
			}
			else
			{
				animationState.time = newTime;
			}
		}
	}
	
	public void Stop()
	{
		if( GetComponent<Animation>()!=null ) 
		{
			GetComponent<Animation>().Stop();
		}
	}
	
	/// <summary>
	/// Used for scrubbing animations
	/// </summary>
	public void SetFraction(float fraction)
	{
		if( currentClip==null || animationState == null ) return;
		// A fraction of 0.5 on a 4-second clip sets the time to 2. No clamping is applied.
		animationState.time = fraction*animationState.length;
	}
	
	public void PlayClip()
	{
		PlayClip( playClip );
	}
	
	public void PlayClip(AnimationClip clip)
	{
		// If the object is inactive or has no Animation, the current clip stays unchanged.
		if( GetComponent<Animation>()!=null && gameObject.activeInHierarchy )
		{
			GetComponent<Animation>().Stop();
			currentClip = clip;
			if(!GetComponent<Animation>().GetClip(clip.name))
				GetComponent<Animation>().AddClip(clip, clip.name);
			GetComponent<Animation>().Play(clip.name);
			animationState = GetComponent<Animation>()[currentClip.name];
			// Zero speed leaves advancing entirely to BatchUpdate.
			animationState.speed = 0f;
		}
	}
	
	public void AddClip(AnimationClip clip)
	{
		if( GetComponent<Animation>()!=null )
		{
			if(!GetComponent<Animation>().GetClip(clip.name))
				GetComponent<Animation>().AddClip(clip, clip.name);
		}
	}
}
