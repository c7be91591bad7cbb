/*
 * Moves a collectable toward Lemmy once Lemmy comes within its grab radius, then plays pickup
 * audio, spawns particles and sends messages. Subclasses such as PoppingPickup and SpawnedPickup
 * change when the flight starts and how it moves. A batcher calls BatchUpdate each frame, and that
 * call runs one of three states: a can't-pickup bounce, a distance check or the flight. Sibling
 * components hear about progress through the OnStartFlyToLemmy and OnPickup messages, and a
 * receiver of the first can cancel the flight by setting disallowPickup.
 */
using UnityEngine;
using ElvaRen.Framework;
using ElvaRen.Messages.Tentacles2Touch;
using ElvaRen.Tentacles2Touch;

public class BasePickup : BatchedBehavior<BasePickupBatcher, BasePickup>
{
	#region Batched BasePickup
	protected override void OnEnable()
	{
		base.OnEnable();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
	#endregion

	protected bool isFlyingToLemmy;
	protected	float			toLemmyProgress;
	protected	float			flyDuration;

	protected Vector3			flyStartPosition;

	private bool doingCantPickupReaction;
	private float cantPickupReactionTime;

	public GameObject gfx;

	protected Transform transform;

	[SerializeField] protected BasePickupData			basePickupData;

	#region Properties
	public string PickupType
	{
		get
		{
			return basePickupData.PickupType;
		}
	}

	public float ExtraGrabRadius
	{
		private get;
		set;
	}

	private float TotalGrabRadius
	{
		get
		{
			// Sum of three radii, e.g. 3 base + 2 shield bonus + 1 score bonus = 6; callers
			// compare it squared (36) against the squared distance, which avoids a square root.
			return basePickupData.GrabRadius + ExtraGrabRadius + scoreSettings.ExtraCoinGrabRange;
		}
	}

	public bool disallowPickup
	{
		get;
		set;
	}

	/// <summary>
	/// Shared by every pickup and fetched in the first Awake that finds it null, so TotalGrabRadius
	/// needs Awake to have run on some instance first.
	/// </summary>
	private static ScoreSettings scoreSettings = null;
	#endregion
	
	protected virtual	void Awake()
	{
		transform = base.transform;

		if (scoreSettings == null)
		{
			scoreSettings = EffectSetting<ScoreSettings, ScoreEffect>.Get();
		}
	}

	protected void FlyToLemmy(float duration)
	{
		// Sent before the disallowPickup check so that a receiver such as ItemPickup can set the
		// flag in time to cancel this very flight.
		gameObject.SendMessage("OnStartFlyToLemmy", SendMessageOptions.DontRequireReceiver);

		if (this.disallowPickup)
		{
			StartCantPickupReaction();
			return;
		}

		isFlyingToLemmy	=	true;
		// The start point is fixed here, while UpdateFlyToLemmy blends toward Lemmy's position as
		// it is each frame.
		flyStartPosition	=	transform.position;
		flyDuration		=	duration;
		
		basePickupData.AudioEvent_pickupStartMoving.PostEvent(gameObject);
		
		if(basePickupData.Particles_pickupStartMoving != null)
		{
				PoolManager.generalPool.Spawn(basePickupData.Particles_pickupStartMoving, transform.position, transform.rotation);
		}
	}

	protected virtual void OnSpawned()
	{
		// Resets per-use state so that an instance brought back from the pool does not resume an
		// old flight or keep a shield bonus.
		ExtraGrabRadius	=	0;
		toLemmyProgress	=	0f;
		isFlyingToLemmy	=	false;
	}

	public virtual	void	BatchUpdate(float deltaTime)
	{
		//Debug check to see if this object already has been returned to the pool maybe?
		if(this == null)
				return;

		// Exactly one state runs per frame, so no grab check or flight can start while the
		// can't-pickup reaction plays.
		if (doingCantPickupReaction)
		{
			UpdateCantPickupReaction(deltaTime);
		}
		else if (!isFlyingToLemmy)
		{
			CheckGrabDistance();
		}
		else
		{
			UpdateFlyToLemmy(deltaTime);
		}
	}

	protected void CheckGrabDistance()
	{
		if ((Lemmy.Instance.transform.position - transform.position).sqrMagnitude <= TotalGrabRadius.Squared())
		{
			// A short random flight of 0.17 to 0.25 seconds.
			FlyToLemmy(Random.Range(0.17f, 0.25f));
		}
	}

	public void CheckGrabDistance(float grabDistance)
	{
		Vector3 diff = Lemmy.Instance.transform.position - transform.position;
		if (diff.sqrMagnitude <= grabDistance.Squared())
		{
			// Flight time scales with distance, so a pickup 50 units away takes 0.5 seconds.
			FlyToLemmy(diff.magnitude/100);
		}
	}

	private void StartCantPickupReaction()
	{
		basePickupData.AudioEvent_cantPickupEvent.PostEvent();

		if (basePickupData.CantPickupParticles != null)
		{
			PoolManager.generalPool.Spawn(basePickupData.CantPickupParticles, transform.position, transform.rotation);
		}

		doingCantPickupReaction = true;
		cantPickupReactionTime = 0;
	}

	private void UpdateCantPickupReaction(float deltaTime)
	{
		cantPickupReactionTime += deltaTime;

		// The reaction lasts until the curve's last key, and the curve is sampled at elapsed time
		// divided by that key's time; with the last key at 0.5 and 0.25 seconds elapsed, it
		// samples at 0.5.
		float endTime = basePickupData.CantPickupReactionScaleCurve.keys[basePickupData.CantPickupReactionScaleCurve.keys.Length - 1].time;

		if (cantPickupReactionTime >= endTime)
		{
			transform.localScale = Vector3.one;

			// After the curve ends, the reaction holds at normal scale until Lemmy leaves the grab
			// radius, so standing next to a blocked pickup does not restart the reaction every
			// frame.
			if ((Lemmy.Instance.transform.position - transform.position).sqrMagnitude > TotalGrabRadius.Squared())
			{
				doingCantPickupReaction = false;
			}
		}
		else
		{
			transform.localScale = Vector3.one*basePickupData.CantPickupReactionScaleCurve.Evaluate(cantPickupReactionTime/endTime);
		}
	}

	protected virtual void UpdateFlyToLemmy(float deltaTime)
	{
		// Progress goes from 0 to 1 over flyDuration. With 0.2 seconds and 0.05 per frame it
		// reaches 1 after four frames, and Lerp's clamping leaves the pickup exactly on Lemmy.
		toLemmyProgress += deltaTime / flyDuration;

		transform.position =  Vector3.Lerp(flyStartPosition, Lemmy.Instance.transform.position, toLemmyProgress);

		if (toLemmyProgress >= 1.0f)
		{
			DoPickup();
		}
	}

	protected virtual void DoPickup()
	{
		basePickupData.AudioEvent_pickupEnterLemmy.PostEvent(gameObject);
		
		if (basePickupData.Particles_pickupEnterLemmy != null)
		{
			PoolManager.generalPool.Spawn(basePickupData.Particles_pickupEnterLemmy, transform.position, transform.rotation);
		}

		// Without options, this call expects a component on the object, such as GoldPickup,
		// HealthPickup or ItemPickup, to handle OnPickup.
		gameObject.SendMessage("OnPickup");
		MessageSystem.Send(new ItemMessages.PickedUp(this));
		if (basePickupData.DestroyOnPickup)
		{
			Destroy(gameObject);
		}
	}
}
