/*
 * Plays one clip at a time by driving its Animation state by hand. PlayClip stores the clip and
 * callback, then freezes the clip at time zero. Update adds frame time each frame and reapplies
 * it. When the time reaches the clip length, the callback fires and the clip is cleared, which
 * ends IsPlaying.
 */
using UnityEngine;
using System;
	
public class AnimationPlayer : MonoBehaviour {
	private Action<AnimationClip> m_clipDoneCallback;
	
	private float m_currentTime;
	
	private Animation m_animation;
	private AnimationClip m_clip;
	
	public void PlayClip( AnimationClip clip, Action<AnimationClip> clipDoneCallback ) {
		m_clip = clip;
		m_currentTime = 0;
		m_clipDoneCallback = clipDoneCallback;
	
		m_animation = GetComponent<Animation>();
		
		if( m_animation==null ) {
			m_animation = gameObject.AddComponent<Animation>();
		}
		
		SetTime( 0 );
	}
	
	public bool IsPlaying {
		get {
			return m_clip != null;
		}
	}
	
	void Update() {
		if( m_clip==null ) {
			return;
		}
		
		m_currentTime += Time.deltaTime;
		SetTime( m_currentTime );
		
		if( m_currentTime >= m_clip.length ) {
			// Takes a copy of the clip and time so that a PlayClip call from inside the callback
			// can be detected afterwards, since PlayClip replaces the clip and resets the time to
			// zero.
			AnimationClip doneClip = m_clip;
			float doneTime = m_currentTime;
			if( m_clipDoneCallback!=null ) {
				m_clipDoneCallback( m_clip );
			}
			
			// Only clear if the callback did not start another clip.
			if( m_clip==doneClip && m_currentTime==doneTime ) {
				m_clip = null;
			}
		}
	}
	
	public void SetTime( float time ) {
		if( m_animation[m_clip.name]==null ) {
			m_animation.AddClip( m_clip, m_clip.name );
		}
		
		m_animation.Play( m_clip.name );
		m_animation[m_clip.name].speed = 0;
		m_animation[m_clip.name].time = m_currentTime;
	}
}
