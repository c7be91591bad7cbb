/*
 * Pushes this object's Rigidbody away from nearby geometry: each frame it casts rays over a sphere
 * around itself, sums a curve-shaped push per hit, smooths that total over time and applies it as
 * a force.
 */
using UnityEngine;
using System.Collections.Generic;


public class ForceAwayFromWalls : MonoBehaviour
{
    public AnimationCurve forceCurve;
    public LayerMask layers;
    public float radius = 10;
    public float force = 100;
    public int sphereCastRadiusSamples = 3;

    public float forceSmoothing = 1;

    List<RaycastHit> hits = new List<RaycastHit>();
    Vector3 currentForce = Vector3.zero;

    protected Transform transform;
    private void Awake() {
        transform = base.transform;
    }

    void Update()
    {
        FindWallsUsingRayCast();
    }

    public void FindWallsUsingRayCast()
    {
    	hits.Clear();
		Vector3 _forceTarget = Vector3.zero;
		Vector3 _pos = transform.position;

		if (CollisionTools.RaycastOnSphere(_pos, radius, hits, CollisionTools.RaycastOnSphereSamples.forwardBackUpDownRightLeft6, layers, transform.rotation)){
			for (int i = 0; i < hits.Count; ++i) {
				Vector3 _diff = (_pos - hits[i].point);
				float _dist = _diff.magnitude;
				// Each hit pushes along the unit vector from hit point to object; e.g. a hit 2.5
				// units away with radius 10 evaluates the curve at 0.25, then scales by force.
				_forceTarget += forceCurve.Evaluate(Mathf.Clamp01(_dist / radius)) * force * (_diff /_dist);
				
			}		
		}
		// Eases toward the target instead of jumping; with deltaTime 0.02 and smoothing 1 it moves
		// 2% per frame, and decays toward zero once nothing is hit.
		currentForce = Vector3.Lerp(currentForce, _forceTarget, Time.deltaTime * forceSmoothing);
		GetComponent<Rigidbody>().AddForce(currentForce * Time.deltaTime);
    }
    
}
