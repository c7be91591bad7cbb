/*
 * Deactivates its object after disableAfterSeconds, counting scaled time or, with realTime set,
 * timescale-ignoring frame time capped by maximumDeltaTime.
 */
using UnityEngine;

public class TimedDisable : MonoBehaviour {

	public bool realTime;
	public float disableAfterSeconds = 5;
	float time = 0;

	void OnSpawned() {
		time = 0;
	}

	void Update() {
		time += realTime ? TimeUtils.deltaTimeIgnoreTimescale : Time.deltaTime;
		if (time >= disableAfterSeconds) {
			this.gameObject.SetActive(false);
		}
	}
}
