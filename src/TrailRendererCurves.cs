/*
 * Drives a trail's start width, end width and time from curves sampled at scaled time since spawn.
 */
using UnityEngine;

public class TrailRendererCurves : MonoBehaviour {

	public AnimationCurve startWidthCurve, endWidthCurve, trailTimeCurve;
	public TrailRenderer TrailRenderer;
	float time = 0;
	void OnSpawned()
	{
		time = 0;
		// Applied at once so a reused trail starts at the curves' zero-time values.
		UpdateTrail();
	}
	void Update() {
		time += Time.deltaTime;
		UpdateTrail();
	}
	
	void UpdateTrail()
	{
		TrailRenderer.startWidth = startWidthCurve.Evaluate(time);
		TrailRenderer.endWidth = endWidthCurve.Evaluate(time);
		TrailRenderer.time = trailTimeCurve.Evaluate(time);
	}
}
