/*
 * Each frame, also in edit mode, draws this object's forward ray and writes that direction, with
 * fixed force and ripple values, into the target's material.
 */
using UnityEngine;


[ExecuteInEditMode]
public class DebugLemmyCurrentsDir : MonoBehaviour
{	
	public Transform target;
	
	void Update()
	{
		
		Debug.DrawRay(transform.position, transform.forward * 30);
		// sharedMaterial is edited, so every renderer using that material sees the change.
		target.GetComponent<Renderer>().sharedMaterial.SetVector("_ForceDir", transform.forward);
		target.GetComponent<Renderer>().sharedMaterial.SetFloat("_ForceAmt", 0.1f);
        target.GetComponent<Renderer>().sharedMaterial.SetFloat("_RippleWaveLen", 5.0f);
	    target.GetComponent<Renderer>().sharedMaterial.SetFloat("_RippleWaveSpd", 24.0f);
	}
}
