/*
 * Holds one hit's data: damage, push strength, an extra world-space push, whether to skip the
 * normal push, the aggressor, and a contact normal exposed through Normal. LemmyDamageFilter is
 * the abstract base for filters that change that data in place through ref parameters and report
 * when they have expired.
 */
using UnityEngine;

public struct DamageData : IDamageData
{
	public float damage;
	public float push;
	public Vector3 extraPush; //specified in world space
	public bool ignoreNormalPush;
	public GameObject agressor;

	Vector3 m_normal;

	/// <summary>
	/// Each constructor sets damage to 1 and push to 1000 unless it takes a damage argument. A
	/// parameterless new DamageData() instead leaves every field at zero, false or null.
	/// </summary>
	public DamageData(GameObject agressor)
	{
		ignoreNormalPush = false;
		extraPush = Vector3.zero;
		this.agressor = agressor;
		m_normal = Vector3.zero; 
		damage = 1;
		push = 1000f;
	}

	public DamageData(GameObject agressor, float _damage)
	{
		ignoreNormalPush = false;
		extraPush = Vector3.zero;
		this.agressor = agressor;
		m_normal = Vector3.zero;
		damage = _damage;
		push = 1000f;
	}

	public DamageData(GameObject agressor, Vector3 _normal)
	{
		ignoreNormalPush = false;
		extraPush = Vector3.zero;
		this.agressor = agressor;
		m_normal = _normal;
		damage = 1;
		push = 1000f;
	}

	public DamageData(GameObject agressor, Vector3 _normal, Vector3 _extraPush, bool _ignoreNormalPush)
	{
		ignoreNormalPush = _ignoreNormalPush;
		extraPush = _extraPush;
		this.agressor = agressor;
		m_normal = _normal;
		damage = 1;
		push = 1000f;
	}
	
	public DamageData(GameObject agressor, Vector3 _normal, float _damage)
	{
		ignoreNormalPush = false;
		extraPush = Vector3.zero;
		this.agressor = agressor;
		m_normal = _normal;
		damage = _damage;
		push = 1000f;
	}

	/// <summary>
	/// The setter lets callers fill in or overwrite the normal after construction.
	/// </summary>
	public Vector3 Normal
	{
		get { return m_normal; }
		set { m_normal = value; }
	}
}

public abstract class LemmyDamageFilter
{
	public abstract void ApplySoak(ref DamageData damage);

	public abstract void ApplyMultiply(ref DamageData damage);

	public abstract void UpdateFilter(float deltaTime);

	public abstract bool IsDestroyed { get; }
}
