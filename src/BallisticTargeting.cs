/*
 * Aims pooled BallisticShot projectiles at a target. Fire builds an aim point with optional
 * velocity lead and random jitter, then solves a launch velocity for the chosen mode. It spawns a
 * shot from the general pool and launches it with this component's gravity. Update drops tracked
 * shots that are destroyed or inactive, then fires on an interval while the count of active shots
 * stays under the cap.
 */
using UnityEngine;
using System.Collections.Generic;

public class BallisticTargeting : MonoBehaviour {

	public Transform target;
	public Vector3 targetOffset = Vector3.up;
	public Vector3 random = Vector3.one;

	public bool useVelocityLead = true;
	public float velocityLeadModifier = 1.25f;
	
	public BallisticShot shot;
	public enum BallisticTargetingMode
	{
		fixedSpeedLowAngle,
		fixedSpeedHighAngle,
		fixedAngle,
		fixedSpeedAndAngle,
	}
	public BallisticTargetingMode targetingMode;

	public float fixedSpeed 		= 40.0f;
	public float fixedAngle			= 45.0f;

	public float gravity 			= 10.0f;
	/// <summary>
	/// -1 means there is no cap on shots active at once.
	/// </summary>
	public int maxActiveObjects 	= -1;
	/// <summary>
	/// -1 turns off automatic firing in Update; Fire can still be called directly.
	/// </summary>
	public float fireInterval 		= -1.0f;
	float fireIntervalCounter;

	List<BallisticShot> spawnedObjects = new List<BallisticShot>();
	
	
	void OnEnable()
	{
		// Starting at the full interval lets the first automatic shot fire on the first Update
		// after enabling.
		fireIntervalCounter = fireInterval;
	}
	
	public virtual void Start () 
	{
	}

	public virtual void Update () 
	{
		if (spawnedObjects.Count > 0)
		{
			// Iterating backwards keeps the indices valid while entries are removed.
			for (int i = spawnedObjects.Count-1; i >= 0; i--)
			{
				if (spawnedObjects[i] == null ||	// somebody destroyed it
					!spawnedObjects[i].gameObject.activeInHierarchy) 
				{
					spawnedObjects.RemoveAt(i);
				}
			}
		}
		
		fireIntervalCounter += Time.deltaTime;
		
		if (maxActiveObjects == -1 || spawnedObjects.Count < maxActiveObjects) 
		{
			if (fireInterval != -1.0f && fireIntervalCounter > fireInterval)
			{
				BallisticShot newShot = Fire ();
				if (newShot != null)
				{
					// Keeps the overshoot: interval 2 and counter 2.3 leave 0.3. A failed shot
					// leaves the counter as it is, so firing is retried on the next frame.
					fireIntervalCounter = fireIntervalCounter % fireInterval;	
				}
			}
		}
	}

	public BallisticShot Fire()
	{
		return Fire(transform.position);
	}
	
	public BallisticShot Fire(Vector3 startPosition)
	{
		if (target == null) 
		{
			return null;
		}
		
		Vector3 targetPosition = target.position + targetOffset;
		
		if (useVelocityLead && target.GetComponent<Rigidbody>())
		{
			// Flight time is estimated as distance times the modifier over fixedSpeed, with
			// distance measured from this object. For example, 40 units, a modifier of 1.25 and
			// speed 40 give 1.25 s, so a target moving at 4 units/s is led by 5 units.
			float distance 		= (transform.position - targetPosition).magnitude;
			float timeEstimate 	= (distance * velocityLeadModifier) / fixedSpeed;
			Vector3 velocityLed	= target.GetComponent<Rigidbody>().velocity * timeEstimate;
			
			targetPosition += velocityLed;	
		}
		
		targetPosition += new Vector3(Random.Range(-random.x, random.x), Random.Range(-random.y, random.y), Random.Range(-random.z, random.z));
		
		
		Vector3 velocity = Vector3.zero;
		switch (targetingMode)
		{
		case BallisticTargetingMode.fixedSpeedLowAngle:
		{
			velocity = Ballistics.VelocityToHitTarget_LowAngle(startPosition, targetPosition, gravity, fixedSpeed);
		}
			break;
		case BallisticTargetingMode.fixedSpeedHighAngle:
		{
			velocity = Ballistics.VelocityToHitTarget_HighAngle(startPosition, targetPosition, gravity, fixedSpeed);
		}
			break;
		case BallisticTargetingMode.fixedAngle:
		{
			velocity = Ballistics.VelocityToHitTargetWithAngle(startPosition, targetPosition, gravity, fixedAngle * Mathf.Deg2Rad);
		}
			break;
		case BallisticTargetingMode.fixedSpeedAndAngle:
		{
			Vector3 delta = targetPosition - startPosition;
			delta.y = 0.0f;
			
			// Ignores gravity: the direction rises at fixedAngle above the horizontal and is
			// scaled to fixedSpeed.
			Vector3 up = new Vector3(0.0f, Mathf.Tan(fixedAngle * Mathf.Deg2Rad), 0.0f);
			delta = delta.normalized + up;
			
			velocity = delta.normalized * fixedSpeed;

		}
			break;
		}
		
		// A zero or NaN velocity returns null and spawns nothing.
		if (velocity == Vector3.zero || float.IsNaN(velocity.x) || float.IsNaN(velocity.y) || float.IsNaN(velocity.z)) 	// couldn't hit target
		{
			return null;
		}
		
		BallisticShot newShot = PoolManager.generalPool.Spawn(shot.transform, startPosition, transform.rotation).GetComponent<BallisticShot>();
		spawnedObjects.Add(newShot);
		
		newShot.Fire(velocity, gravity);
		OnFire(newShot);
		
		return newShot;
	}

	public virtual void OnFire(BallisticShot recentlyFired)
	{
	    
	}
}
