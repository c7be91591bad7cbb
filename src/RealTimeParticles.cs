/*
 * Each frame, adds extra simulation to its particle system until the system's time reaches its
 * duration. Unless cutEmissionTime is -1, it also zeroes emission once the accumulated time
 * reaches that value.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class RealTimeParticles : MonoBehaviour
{
	private float time;

	public float cutEmissionTime = -1f;

	private bool simulate = true;

	private void Start()
	{
	}

	private void Update()
	{
		if (!this.simulate)
		{
			return;
		}
		this.time += TimeUtils.deltaTimeIgnoreTimescale;
		// Adds the gap between the two deltas, clamped to the range 0 to 1 second.
		base.GetComponent<ParticleSystem>().Simulate(Mathf.Clamp01(TimeUtils.deltaTimeIgnoreTimescale - Time.deltaTime));
		base.GetComponent<ParticleSystem>().enableEmission = true;
		if (base.GetComponent<ParticleSystem>().time >= base.GetComponent<ParticleSystem>().duration)
		{
			this.simulate = false;
		}
		if (this.cutEmissionTime != -1f && this.time >= this.cutEmissionTime)
		{
			base.GetComponent<ParticleSystem>().emissionRate = 0f;
		}
	}
}
