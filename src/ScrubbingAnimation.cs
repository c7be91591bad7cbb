/*
 * Poses an Animation clip at a chosen point without playing it. The point is either a fraction of
 * the length or a time scaled by speedMod, optionally mirrored from the end for reverse playback.
 * Duration is the length divided by speedMod.
 */
using UnityEngine;

public class ScrubbingAnimation : MonoBehaviour
{
	public Animation animation;
	public AnimationClip clip;
	
	public bool ReverseAnimation;
	public float speedMod = 1f;
	
	public float Duration
	{
		get
		{
			return animation[clip.name].length / speedMod;
		}
	}

	public void SetFraction( float fraction )
	{
		if( animation[clip.name]==null ) {
			animation.AddClip (clip, clip.name);
		}
		animation.Play (clip.name);
		animation[clip.name].speed = 0;
		if ( ReverseAnimation )
		animation[clip.name].time = (1f - fraction) * animation[clip.name].length;
		else
		animation[clip.name].time = fraction * animation[clip.name].length;
	}
	
	public void SetTime(float time)
	{
		if( animation[clip.name]==null ) {
			animation.AddClip (clip, clip.name);
		}
		animation.Play (clip.name);
		animation[clip.name].speed = 0;
		// Reverse counts back from the end. For example, length 3, speedMod 2 and time 0.5 give 2.
		if ( ReverseAnimation )
		animation[clip.name].time = animation[clip.name].length - speedMod*time;
		else
		animation[clip.name].time = speedMod*time;
	}
}
