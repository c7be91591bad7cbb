using UnityEngine;

/// <summary>
/// HealthHUD heart. This script handles filling and unfilling a single heart in
/// the game's health HUD.
/// </summary>
public class HealthHUDHeart : MonoBehaviour
{
	/// <summary>
	/// Fillable heart sprite.
	/// </summary>
	public UISprite	fillableHeart;
	
	/// <summary>
	/// Full heart animation and animation clip.
	/// when SetFraction is set to 1.0 we play this animation.
	/// </summary>
	public RealTimeAnimation	fullHeartAnim;
	public AnimationClip		fullHeartClip;
	
	/// <summary>
	/// The health gain animation and clip.
	/// 
	/// This is played if we gain health back to a heart that has previously
	/// been drained.
	/// </summary>
	public RealTimeAnimation	HealthGainAnim;
	public AnimationClip 		HealthGainAnimClip;
	
	/// <summary>
	/// Ignore the warning about particle systems not found this behaviour is used on a prefab.
	/// @see Rendering.HealthHUD.prefab
	/// 
	/// Lost health particle system used for when we are fading out.
	/// </summary>
	public ParticleSystem lostHeartParticles;
	
	void Awake()
	{
		// Starts empty; the first SetFraction call decides which animation plays.
		fillableHeart.fillAmount = 0.0f;
		HealthGainAnim.gameObject.SetActive(false);
	}

	/// <summary>
	/// Negative infinity differs from any real fraction, so the first call always plays an
	/// animation.
	/// </summary>
	private float lastFractionSet = float.NegativeInfinity;
	/// <summary>
	/// -1 means nothing is pending; valid fractions lie from 0 to 1, so they never collide with it.
	/// </summary>
	private float setFractionWhileDisabled = -1f;

	void OnEnable()
	{
		// Replays the fraction stored while the heart was inactive; the animations could not play
		// then.
		if(setFractionWhileDisabled == -1f)
			return;

		SetFraction(setFractionWhileDisabled);
		setFractionWhileDisabled = -1f;
	}
	
	public void SetFraction(float fraction)
	{
		if(!gameObject.activeInHierarchy)
		{
			setFractionWhileDisabled = fraction;
			return;
		}

		if(fraction < 1.0f)
		{
			fullHeartAnim.gameObject.SetActive(false);
			// The gain animation plays on any change below full, whether the heart drains or
			// refills.
			if(fraction != lastFractionSet)
			{
				HealthGainAnim.gameObject.SetActive(true);
				HealthGainAnim.PlayClip(HealthGainAnimClip);
			}
		}
		else
		{
			// The full animation plays only on the move to full, not on repeated full sets.
			if(lastFractionSet != 1f)
			{
				HealthGainAnim.gameObject.SetActive(false);
				fullHeartAnim.gameObject.SetActive(true);
				fullHeartAnim.PlayClip(fullHeartClip);
			}
		}
		lastFractionSet = fraction;
	
		fillableHeart.fillAmount = fraction;
	}
}
