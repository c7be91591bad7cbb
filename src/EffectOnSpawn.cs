/*
 * Spawns its particle system from the general pool at this object's position and rotation.
 */
using UnityEngine;

public class EffectOnSpawn : MonoBehaviour {

	public ParticleSystem particles;

	void OnSpawned () {
		if(particles != null){
			PoolManager.generalPool.Spawn(particles, transform.position, transform.rotation);
		}
	}
}
