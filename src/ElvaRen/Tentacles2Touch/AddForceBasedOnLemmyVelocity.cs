/*
 * Pushes each batched rigidbody along Lemmy's smoothed velocity and acceleration. Once Lemmy has
 * spawned, the batcher calls UpdateLemmyInfo each fixed step to refresh the shared static motion
 * values from Lemmy's position. It then calls BatchedFixedUpdate on each batched component, which
 * scales those directions by its own curves and strengths. A LemmyDeath message halts both steps
 * until the next spawn. OnLemmySpawn resets the stored position, so the first velocity sample is
 * not a jump from an old spot.
 */
using UnityEngine;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;

[RequireComponent(typeof(Rigidbody))]
public class AddForceBasedOnLemmyVelocity : BatchedBehavior<AddForceBasedOnLemmyVelocityBatcher, AddForceBasedOnLemmyVelocity>
{
	public float lemmyMaxSpeed = 50f;
	public AnimationCurve speedForceCurve;
	public float speedForce = 1000f;
	
	public float lemmyMaxAcceleration = 50f;
	public AnimationCurve accelerationForceCurve;
	public float accelerationForce = 1000f;
	
	/// <summary>
	/// These static values are shared by all instances and are computed once per fixed step by the
	/// batcher.
	/// </summary>
	private static Vector3 lastLemmyVelocity;
	private static Vector3 lastLemmyAcceleration;
	private static Vector3 lastLemmyPosition;
	private static Vector3 lemmyVelocity;
	private static Vector3 lemmyAcceleration;
	private static float lemmyVelocityLength;
	private static float lemmyAccelerationLength;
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
	
	public void BatchedFixedUpdate(float fixedDeltaTime)
	{
		Vector3 speedF = Vector3.zero;
		if(lemmyVelocityLength > 0.01f)
		{
			// The curve takes speed as a fraction of lemmyMaxSpeed, so speed 25 with max 50
			// evaluates at 0.5. That result times speedForce is applied along the unit velocity
			// direction.
			Vector3 sp0 = speedForceCurve.Evaluate(lemmyVelocityLength/lemmyMaxSpeed)*speedForce*(lemmyVelocity/lemmyVelocityLength);
			speedF += sp0;
		}
		
		Vector3 accF = Vector3.zero;
		if(lemmyAccelerationLength > 0.01f)
		{
			Vector3 ac0 = accelerationForceCurve.Evaluate(lemmyAccelerationLength/lemmyMaxAcceleration)*accelerationForce*(lemmyAcceleration/lemmyAccelerationLength);
			accF += ac0;
		}

		// Compensate for acceleration difference between magically high update rate and 60fps.
		GetComponent<Rigidbody>().AddForce((speedF + accF) * 0.0166f);
	}


	public static void OnLemmySpawn()
	{
		lastLemmyPosition = Lemmy.Instance.transform.position;
	}
	
	public static void UpdateLemmyInfo()
	{
		 // Each new value moves 30% of the way toward the raw per-step estimate, so a last value
		 // of 0 and a raw value of 10 give 3, which damps jitter.
		 lemmyVelocity = Vector3.Lerp(lastLemmyVelocity, (Lemmy.Instance.transform.position - lastLemmyPosition)/Time.fixedDeltaTime, 0.3f);
		 lemmyAcceleration = Vector3.Lerp(lastLemmyAcceleration, (lemmyVelocity - lastLemmyVelocity)/Time.fixedDeltaTime, 0.3f);
		
		lastLemmyPosition = Lemmy.Instance.transform.position;
		
		lastLemmyVelocity = lemmyVelocity;
		lastLemmyAcceleration = lemmyAcceleration;
		
		lemmyVelocityLength = lemmyVelocity.magnitude;
		lemmyAccelerationLength = lemmyAcceleration.magnitude;
	} 

}

namespace ElvaRen.Tentacles2Touch
{
	public class AddForceBasedOnLemmyVelocityBatcher : BatchUpdater<AddForceBasedOnLemmyVelocityBatcher, AddForceBasedOnLemmyVelocity>
	{
		private bool isLemmySpawned = false;
		
		private void Start()
		{
			MessageSystem.Register<LemmySpawned>(LemmySpawned, gameObject);
			MessageSystem.Register<Messages.Tentacles2Touch.LemmyMessages.LemmyDeath>(LemmyDeath, gameObject);
			
			// When Lemmy already exists at this point, the spawn handling runs directly to seed
			// the position and enable updates.
			if(Lemmy.Instance != null)
			{
				LemmySpawned(new LemmySpawned());
			}
		}
		
		private void LemmySpawned(LemmySpawned message)
		{
			AddForceBasedOnLemmyVelocity.OnLemmySpawn();
			isLemmySpawned = true;
		}
		
		private void LemmyDeath(ElvaRen.Messages.Tentacles2Touch.LemmyMessages.LemmyDeath obj)
		{
			isLemmySpawned = false;
		}
		
		void FixedUpdate()
		{
			if(!isLemmySpawned)
				return;
			
			AddForceBasedOnLemmyVelocity.UpdateLemmyInfo();
			
			float deltaTime = Time.fixedDeltaTime;
			i = 0;
			count = batched.Count;
			while(i < count)
			{
				batched[i].BatchedFixedUpdate(deltaTime);
				++i;
			}
		}
	}
}
