/*
 * Damages whatever it touches by building a DamageData from its public settings and passing it to
 * the inherited Damage method. If the object has a CompoundCollider, hits come only from that
 * collider's trigger-enter event, and the collision and trigger callbacks return at once. Without
 * one, every collision or trigger enter deals a hit.
 */
using UnityEngine;

public class LemmyDamager : BaseDamager
{
	public float damageAmount = 1;
	public float push = 1000F;
	/// <summary>
	/// Given in this object's local space and turned into world space at each hit.
	/// </summary>
	public Vector3 extraPushLocal;
	public bool ignoreNormalPush = false;

	CompoundCollider m_compoundCollider;

	void Awake()
	{
		m_compoundCollider = gameObject.GetComponent<CompoundCollider>();
		if (m_compoundCollider)
		{
			m_compoundCollider.OnCompoundColliderTriggerEnter += (collider) => 
			{
				// new DamageData() leaves every field zeroed, so each field is set here instead of
				// taking the constructors' defaults.
				DamageData data = new DamageData();
				// Points from the damager to the struck object and is not normalized, so its
				// length is the distance between them.
				data.Normal = collider.transform.position - transform.position;
				data.ignoreNormalPush = ignoreNormalPush;
				data.extraPush = transform.TransformDirection(extraPushLocal);
				data.damage = damageAmount;
				data.push = push;
				data.agressor = gameObject;
				
				Damage(collider.gameObject, data);
			};
		}
	}

	protected virtual void OnCollisionEnter(Collision collision)
	{
		if (m_compoundCollider)
			return;

		DamageData data = new DamageData();
		AverageContact(collision.contacts, ref data);
		// The normal produced by AverageContact is negated before it is stored.
		data.Normal = -data.Normal;
		data.ignoreNormalPush = ignoreNormalPush;
		data.extraPush = transform.TransformDirection(extraPushLocal);
		data.damage = damageAmount;
		data.push = push;
		data.agressor = gameObject;
		
		Damage(collision.gameObject, data);
	}
	
	protected virtual void OnTriggerEnter(Collider collider)
	{
		if (m_compoundCollider)
			return;

		DamageData data = new DamageData();
		// The same direction and settings as the compound-collider path, for a plain trigger.
		data.Normal = collider.transform.position - transform.position;
		data.ignoreNormalPush = ignoreNormalPush;
		data.extraPush = transform.TransformDirection(extraPushLocal);
		data.damage = damageAmount;
		data.push = push;
		data.agressor = gameObject;
		
		Damage(collider.gameObject, data);
	}	
}
