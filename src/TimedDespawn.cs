/*
 * Returns its object to the general pool once scaled time since spawn reaches despawnAfterSeconds.
 */
using UnityEngine;

public class TimedDespawn : MonoBehaviour {

	public float despawnAfterSeconds = 5;
	float time = 0;

	void OnSpawned() {
		time = 0;
	}

	void Update() {
		time += Time.deltaTime;
		if (time >= despawnAfterSeconds) {
			PoolManager.generalPool.Despawn(this.transform);
		}
	}
}
