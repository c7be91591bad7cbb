/*
 * On start, places the object's default Animation clip at a random time or at a fixed offset, then
 * sets its speed. The offset is applied last, so it wins when both are enabled.
 */
using UnityEngine;

public class AnimationTools : MonoBehaviour
{
	public bool startAnimationAtRandomFrame = false;
	public bool startAnimationWithOffset = false;
	public float animationOffsetInSecs;
	
	public float animationSpeed = 1;
	
	// Use this for initialization
	void Start()
	{
		Animation animation = gameObject.GetComponent<Animation>();
		if( animation==null ) return;
		
		AnimationState currentState = animation[animation.clip.name];
		
		if( startAnimationAtRandomFrame )
		{
			currentState.time = Random.Range( 0, currentState.length );
		}
		
		if( startAnimationWithOffset )
		{
			currentState.time = animationOffsetInSecs;
		}
		
		currentState.speed = animationSpeed;
	}
	
}
