using UnityEngine;

/// <summary>
/// Damage payload handed to TakeDamage; the damager sets the hit direction.
/// </summary>
public interface IDamageData
{
	Vector3 Normal { get; set; }
}
