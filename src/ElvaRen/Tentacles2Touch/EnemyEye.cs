/*
 * Controls an enemy eye that can be ripped out, chewed for healing, or exploded. Ripping detaches
 * the eye, spawns pooled particles, records EyeRip damage, reports the loss up the former parent
 * hierarchy through a LooseEye message, and then waits for Lemmy death or limbo messages to
 * destroy itself. Exploding only sets a flag. BatchUpdate, which EnemyEyeBatcher calls every frame
 * with the frame delta, then grows the eye, reports the loss and destroys it. The damageData field
 * is always set before LooseEye is sent, because the receiver reads it.
 */
using UnityEngine;
using ElvaRen.Tentacles2Touch;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.EnemyMessages;
using static ElvaRen.Messages.Tentacles2Touch.SessionMessages;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;

public class EnemyEye : BatchedBehavior<EnemyEyeBatcher, EnemyEye>
{
	/// <summary>
	/// At 60 fps one frame is about 0.0167 s, which is already past this duration, so an explosion
	/// usually ends on its first batch update and the scaling branch is skipped.
	/// </summary>
	private const float explosionExpansionTimeDuration = 0.01f;
	public Transform ripEyeSocketParticles;
	public ParticleSystem ripEyeTrailParticlesPrefab;
	public ParticleSystem chewEyeSplatParticlesPrefab;
	public FabricAudioEventTrigger ripEyeAudioEvent;
	/// <summary>
	/// Becomes true on the first successful rip and stops a repeated rip from spawning effects and
	/// awarding eyes again; ChewEye clears it.
	/// </summary>
	public bool beingRipped = false;
	public bool isInvincible = false;
	private BezerkSettings autoClawSettings;
	private HealthSettings healthSettings;
	private EnemyEyeController enemyEyeController;
	private InputTarget inputTarget;
	[HideInInspector]
	public EnemyDamageData damageData;
	private float explosionExpansionTime;
	public bool isExploding;

	protected override void OnEnable()
	{
		base.OnEnable();
	}

	protected override void OnDisable ()
	{
		base.OnDisable ();
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
	}
	
	void Start()
	{
		inputTarget = GetComponent<InputTarget>();
		enemyEyeController = GetComponent<EnemyEyeController>();
		autoClawSettings = EffectSetting<BezerkSettings,BezerkEffect>.Get();
		healthSettings = EffectSetting<HealthSettings, HealthEffect>.Get();
	}

	void OnSetInvincible(bool isInvincible)
	{
		this.isInvincible = isInvincible;
	}

	public void BatchUpdate(float deltaTime)
	{
		// Unity's overloaded equality makes this true once the component has been destroyed, so a
		// call that arrives after destruction does nothing.
		if(this == null) return;
		
		if (isExploding)
		{
			explosionExpansionTime += deltaTime;
			if (explosionExpansionTime >= explosionExpansionTimeDuration)
			{
				// The exploding eye is still parented here, unlike a ripped eye, so the loss is
				// reported through its own parent before the object is destroyed.
				transform.parent.SendMessageUpwards("LooseEye", this, SendMessageOptions.DontRequireReceiver);
				Destroy(gameObject);
			}
			else
			{
				float expansion = explosionExpansionTime / explosionExpansionTimeDuration;
				// Scale grows linearly from 1 to 8 over the duration; for example, at 0.005 s the
				// expansion is 0.5 and the scale is 4.5.
				transform.localScale = Vector3.one * Mathf.Lerp(1f, 8f, expansion);
			}
		} 
	}

	void OnRipEye( GameObject ripper )
	{
		if( isInvincible )
		{
			if( ripper != null )
			{
				ripper.SendMessage( "RipDeflected" );
			}
			return;
		}

		// The check uses Unity's destroyed-object test, so a second rip does not destroy the
		// component twice.
		if( inputTarget )
		{
			Destroy( inputTarget );
		}
		
		if (!beingRipped)
		{ 
			if (ripEyeSocketParticles != null)
			{
               Transform eyeSocket = PoolManager.generalPool.Spawn(ripEyeSocketParticles.GetComponent<ParticleSystem>(), transform.position, transform.rotation).transform;
               StickToTransform.StickTo(eyeSocket.gameObject, transform.parent);
			}
			
			if (ripEyeTrailParticlesPrefab != null)
			{
                ParticleSystem trail = PoolManager.generalPool.Spawn(ripEyeTrailParticlesPrefab, transform.position, transform.rotation); 
				StickToTransform.StickTo(trail.gameObject, transform);
			}

            ripEyeAudioEvent.PostEvent( ripper ); 
            
			// The parent is captured before unparenting, because LooseEye must reach the enemy
			// hierarchy after transform.parent has become null.
			Transform parent = transform.parent;
			beingRipped = true;
			
			transform.parent = null;
			
			// Set before LooseEye, because the container's LooseEye appends eye.damageData to its
			// history.
			damageData = new EnemyDamageData( EnemyDamageData.DamageType.EyeRip, 1 );
			parent.SendMessageUpwards("LooseEye", this, SendMessageOptions.DontRequireReceiver);

			if (enemyEyeController)
			{
				enemyEyeController.SetRipped();
			}

			enabled = true;

			MessageSystem.Send<AwardEyes>(new AwardEyes(1));

			// Once unparented, the eye no longer goes away with its enemy, so these registrations
			// tie its lifetime to Lemmy dying or entering limbo.
			MessageSystem.Register<LemmyDeath>( OnLemmyDeath, gameObject );
			MessageSystem.Register<LemmyInLimbo>( OnLemmyInLimbo, gameObject );
		}
	}

	void OnLemmyInLimbo( LemmyInLimbo message )
	{
		MessageSystem.UnRegister<LemmyInLimbo>( OnLemmyInLimbo );
		
		Destroy( gameObject );
	}
	
	void OnLemmyDeath( LemmyDeath message )
	{
		MessageSystem.UnRegister<LemmyDeath>( OnLemmyDeath );
		
		Destroy( gameObject );
	}

	public void ChewEye( Transform chewBone )
	{
		beingRipped = false;

		// Healing is looked up by Lemmy's current health, with the index clamped to the last
		// entry; with a 5-entry table and health 7.3 the index is min(7, 4) = 4.
		float heal = TweakableData.Instance.healthFromEyes[Mathf.Min((int)Lemmy.Instance.healthLogic.Health, TweakableData.Instance.healthFromEyes.Length - 1)];
		if (LemmyPowers.Instance.autoClaw.IsActive)
			heal *= autoClawSettings.healBonus;

		heal *= healthSettings.HealingFromEyesBonus;

		Lemmy.Instance.healthLogic.Heal(heal);

		Destroy( gameObject );
	}

	/// <summary>
	/// Unlike OnRipEye, this does not report the loss or award anything here; BatchUpdate reports
	/// the loss when the expansion finishes.
	/// </summary>
	public void ExplodeEye(ref EnemyDamageData damageData)
	{
		this.damageData = damageData;

		if (ripEyeSocketParticles != null)
		{
			Transform eyeSocket = PoolManager.generalPool.Spawn(ripEyeSocketParticles.GetComponent<ParticleSystem>(), transform.position, transform.rotation).transform;
			StickToTransform.StickTo(eyeSocket.gameObject, transform.parent);
		}

		if (enemyEyeController)
		{
			enemyEyeController.SetRipped();
		}

		isExploding = true;
	}
}

namespace ElvaRen.Tentacles2Touch
{
	public class EnemyEyeBatcher : BatchUpdater<EnemyEyeBatcher, EnemyEye>
	{
		private void Update()
		{
			float dt = Time.deltaTime;
			
			// The count is cached when the loop starts, and each eye receives the same frame
			// delta.
			for( i=0, count=batched.Count; i<count; ++i )
			{
				batched[i].BatchUpdate( dt );
			}
		}
	}
}
