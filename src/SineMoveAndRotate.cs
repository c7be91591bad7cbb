/*
 * Offsets local position and Euler rotation from the values recorded at Start along each non-zero
 * axis of MoveXYZ and RotateXYZ. SineMoveAndRotateBatcher calls BatchUpdate with the frame's delta
 * time, and that delta is the sine's argument.
 */
using UnityEngine;

using ElvaRen.Framework;

/// Wrapper class to make the SineMove into a Behaivour
public class SineMoveAndRotate : BatchedBehavior<ElvaRen.Tentacles2Touch.SineMoveAndRotateBatcher, SineMoveAndRotate>
{	
	public Vector3 MoveXYZ;
	public Vector3 RotateXYZ;
	public float period = 5.0f;
	public bool useRealDeltaTime = false;
	
	private Vector3 origPos;
	private Vector3 origRot;
	
	protected override void OnEnable()
	{
		base.OnEnable();
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
	
	void Start ()
	{
		origPos = transform.localPosition;
		origRot = transform.localRotation.eulerAngles;
	}
	
	public void BatchUpdate(float deltaTime)
	{			
		if(this == null) return;
		
	    // A period of zero or less returns before the division by period below.
	    if(period <= 0f) return;
		
		if(MoveXYZ.sqrMagnitude > 0f)
			CalculateNewPos(deltaTime);
		if(RotateXYZ.sqrMagnitude > 0f)
			CalculateNewRot(deltaTime);
	}
	
	void CalculateNewPos (float time)
	{
		// Starting from the current offset leaves axes whose MoveXYZ is zero where they are.
		Vector3 newPos = transform.localPosition - origPos;
		
		if(MoveXYZ.x != 0)
			newPos.x = MoveXYZ.x * Mathf.Sin(time*Mathf.PI/period);
		if(MoveXYZ.y != 0)
			newPos.y = MoveXYZ.y * Mathf.Sin(time*Mathf.PI/period);
		if(MoveXYZ.z != 0)
			newPos.z = MoveXYZ.z * Mathf.Sin(time*Mathf.PI/period);
			
		newPos += origPos;
		transform.localPosition = newPos;
	}
	void CalculateNewRot (float time)
	{
		// Axes whose RotateXYZ is zero keep their current angle offset, as read back from the
		// quaternion.
		Vector3 newRot = transform.localRotation.eulerAngles - origRot;
		
		if(RotateXYZ.x != 0)
			newRot.x = RotateXYZ.x * Mathf.Sin(time*Mathf.PI/period);
		if(RotateXYZ.y != 0)
			newRot.y = RotateXYZ.y * Mathf.Sin(time*Mathf.PI/period);
		if(RotateXYZ.z != 0)
			newRot.z = RotateXYZ.z * Mathf.Sin(time*Mathf.PI/period);
		newRot += origRot;
		transform.localRotation = Quaternion.Euler(newRot);
	}
}
