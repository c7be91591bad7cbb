/*
 * Animates a ring of spikes that rise as an expanding wavefront passes them. Fire sets the travel
 * range. Each frame, ShockWave moves the front outward by speed and triggers every WaveChild whose
 * distance it has passed. Each child then drives its local height from the curve and hides itself
 * when its duration ends. A sphere collider with a TentacleReleaseTrigger follows the front's
 * radius.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaveChild {
	public bool Visible {
		set {
			foreach (MeshRenderer r in Transform.GetComponentsInChildren<MeshRenderer>())
			   r.enabled = value;
		}
	}
	
	private AnimationCurve curve;
	private float totalDuration;
	/// <summary>
	/// float.MaxValue marks an idle child, so the update branch fails until Trigger resets the
	/// time.
	/// </summary>
	private float currentTime = float.MaxValue;
	
	public WaveChild(Transform transform) {
		Transform = transform;
		// Each child needs at least one child of its own; its distance is measured from the
		// ShockWave's position.
		Distance = (transform.GetChild(0).position - transform.parent.position).magnitude;
		Visible = false;
	}
	
	public Transform Transform { get; private set; }
	public float Distance { get; private set; }
	public bool HasBeenActivated { get { return totalDuration > 0; } }
	public bool IsActive { get { return currentTime <= totalDuration && HasBeenActivated; } }
	
	public void Trigger(AnimationCurve curve, float duration) {
		this.curve = curve;
		totalDuration = duration;
		currentTime = 0;
		Visible = true;
	}
	
	public void Update(float deltaTime) {
		if (currentTime <= totalDuration) {
		    Vector3 p = Transform.localPosition;
		    // The curve is sampled at normalized time and scaled by 10; a curve value of 0.5 lifts
		    // the spike to y = 5.
		    p.y = curve.Evaluate(currentTime / totalDuration) * 10;
		    Transform.localPosition = p;
			currentTime += deltaTime;
			
			if (currentTime > totalDuration) {
				curve = null;	
				Visible = false;
				currentTime = float.MaxValue;
			}
		}
	}
	
	public void Reset() {
		// Clearing the duration makes HasBeenActivated false, so the next Fire can trigger this
		// child again.
		totalDuration = 0;	
	}
}

public class ShockWave : MonoBehaviour {
	private float currentDistance;
	/// <summary>
	/// A value of -1 means not fired yet, so Update does nothing before the first Fire.
	/// </summary>
	private float totalDistance = -1;
	private float speed;
	
	private List<WaveChild> waves = new List<WaveChild>();
	
	public AnimationCurve curve;
	public float spikeDuration = 1;
	
	private SphereCollider tentacleStopperSphere;
	public int tentacleStopingLayer;
	
	void Awake ()
	{
	    foreach (Transform t in transform)
		   waves.Add(new WaveChild(t));

		tentacleStopperSphere = gameObject.AddComponent<SphereCollider>();
		TentacleReleaseTrigger trTrigger = gameObject.AddComponent<TentacleReleaseTrigger>();
		trTrigger.ReleaseOnStay = true;
	}
	
	public void Fire(float speed, float distance, float startDistance) {
		totalDistance = distance + startDistance;
		currentDistance = startDistance;
		this.speed = speed;
		
		foreach (WaveChild w in waves)
			w.Reset();
	}
	
	void Update() {
		if (totalDistance > 0) {
			// atEnd is computed before the advance, so spikes can still trigger on the frame that
			// first crosses the total distance.
			bool atEnd = currentDistance > totalDistance;

			currentDistance += Time.deltaTime * speed;
			
			foreach (WaveChild w in waves) {
				if (!atEnd && !w.HasBeenActivated && currentDistance > w.Distance)
					w.Trigger(curve, spikeDuration);
				
				if (w.IsActive)
					w.Update(Time.deltaTime);
			}
			
			if (atEnd)
				tentacleStopperSphere.radius = 0.001f;
			else
				tentacleStopperSphere.radius = currentDistance;
		}
	}
}
