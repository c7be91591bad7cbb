/*
 * Applies an explosion to rigidbodies. The GameObject overload gathers child bodies, and the array
 * overload visits each one. The single-body overload gives a body within the radius an outward
 * push and a push along the given direction, both scaled by a quadratic falloff, plus a random
 * spin.
 */
using System;
using UnityEngine;

public class ChildRigidbodyExplosion : MonoBehaviour
{	
	public static void Explode( GameObject parent, Vector3 position, Vector3 direction, float radius, float radiusForce )
	{
		Explode( parent.GetComponentsInChildren<Rigidbody>(), position, direction, radius, radiusForce );
	}
	
	public static void Explode( Rigidbody[] rigidbodies, Vector3 position, Vector3 direction, float radius, float radiusForce )
	{
		for (int i = 0; i < rigidbodies.Length; i++) {
            Explode(rigidbodies[i], position, direction, radius, radiusForce);
        }
    }

    public static void Explode(Rigidbody rigidbody, Vector3 position, Vector3 direction, float radius, float radiusForcePower)
    {
        Vector3 offset = rigidbody.transform.position - position;
        float offsetSqrMagnitude = offset.sqrMagnitude;
        // Radius not in range = no force
        if (offsetSqrMagnitude > radius * radius) return;
        // Falloff strength
        float falloff = (radius * radius - offsetSqrMagnitude) / (radius * radius);
        // Example: with radius 10 and a body 5 away, falloff is (100 - 25) / 100 = 0.75, so the
        // outward velocity change is 0.75 times radiusForcePower along the offset, and the
        // directional one is 0.75 times direction.
        Vector3 radiusForce = falloff * radiusForcePower * offset.normalized;
        Vector3 centerForce = falloff * direction;
        
        // Adding the forces
        rigidbody.AddForce(radiusForce, ForceMode.VelocityChange);
        // The spin is not scaled by falloff, so bodies near the edge spin as hard as those at the
        // centre.
        rigidbody.AddTorque(UnityEngine.Random.onUnitSphere * 200, ForceMode.VelocityChange);
        rigidbody.AddForce(centerForce, ForceMode.VelocityChange);
    }
}
