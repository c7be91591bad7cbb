/*
 * Moves a pooled projectile along a gravity arc. Every Fire overload ends in one that stores
 * velocity, resets the lifetime counter and sets isFlying. Update then integrates gravity each
 * frame and either moves the transform directly or, when a Rigidbody is present, feeds the
 * computed velocity to it. On a collision while flying, a Rigidbody takes over with engine
 * gravity, and subclasses react through DoOnCollision.
 */
using UnityEngine;

public class BallisticShot : MonoBehaviour 
{
	float lifetimeCounter;
	
	/// <summary>
	/// -1 turns off expiry; any other value despawns the shot to the general pool once that many
	/// seconds have passed.
	/// </summary>
	public float lifetime = -1.0f;
	public bool isFlying = false;
	public Vector3 velocity = Vector3.zero;
	public float gravity = 30.0f;

	public void Fire(Vector3 startPosition, Vector3 targetPosition, float speed, float gravity)
	{
		Vector3 delta = targetPosition - startPosition;
		float height = delta.y;
		delta.y = 0.0f;
		float distance = delta.magnitude;
		
		Vector2 angles = Ballistics.AnglesToHitCoord(distance, height, gravity, speed);
		// The smaller solution angle gives the flatter shot. The direction is the horizontal unit
		// vector plus tan(angle) upward, so 30° gives (1, 0.577) before normalizing and scaling by
		// speed.
		float angle = Mathf.Min (angles.x, angles.y);

		if (!float.IsNaN(angle))
		{
			Fire(startPosition, (delta.normalized + (Vector3.up * Mathf.Tan (angle))).normalized * speed, gravity);
		}
		else
		{
			// The fallback fires at 45° using the same launch path.
			Fire(startPosition, (delta.normalized + Vector3.up).normalized * speed, gravity);
		}
	}
	
	public void Fire(Vector3 startPosition, Vector3 velocity, float gravity)
	{
		transform.position = startPosition;
		Fire(velocity, gravity);
	}
	
	public void Fire(Vector3 velocity, float gravity)
	{
		this.velocity = velocity;
		this.gravity = gravity;
		
		lifetimeCounter = 0.0f;
		
		if (GetComponent<Rigidbody>())
		{
			GetComponent<Rigidbody>().useGravity = false;
			GetComponent<Rigidbody>().velocity = Vector3.zero;
		}
		
		isFlying = true;
	}
	
	/// <summary>
	/// Keeps the previously stored gravity.
	/// </summary>
	public void Fire(Vector3 velocity)
	{
		this.velocity = velocity;
		
		lifetimeCounter = 0.0f;

		if (GetComponent<Rigidbody>())
		{
			GetComponent<Rigidbody>().useGravity = false;
			GetComponent<Rigidbody>().velocity = Vector3.zero;
		}
		
		isFlying = true;
	}

	public virtual void Update()
	{
		lifetimeCounter += Time.deltaTime;
		
		if (lifetime != -1.0f && lifetimeCounter > lifetime)
		{
			PoolManager.generalPool.Despawn(transform);
		} 
		else 
		{
			if (isFlying) 
			{
				// With gravity 30 and a 0.02 s frame, the vertical speed drops by 0.6 each frame.
				velocity += (Vector3.down *  gravity * Time.deltaTime);

				if (!GetComponent<Rigidbody> ()) 
				{
					transform.position += velocity * Time.deltaTime;
				}
				else
				{
					if (!GetComponent<Rigidbody>().useGravity)
					{	
						GetComponent<Rigidbody> ().velocity = velocity;
					}
				}
			}
		}
	}

	void OnCollisionEnter(Collision collision) 
	{
		// Handing over to engine gravity with the current velocity keeps the motion continuous,
		// and clearing isFlying stops the manual integration in Update.
		if (isFlying && GetComponent<Rigidbody> ())
		{
			GetComponent<Rigidbody> ().useGravity = true;
			GetComponent<Rigidbody> ().velocity = velocity;
			
			isFlying = false;
		}
		
		DoOnCollision (collision.collider);
	}
	
	void CollisionWithLemmy()
	{
		PoolManager.generalPool.Despawn(transform);
	}

	protected virtual void DoOnCollision(Collider col)
	{

	}	
}
