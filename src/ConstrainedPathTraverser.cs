using UnityEngine;

public class ConstrainedPathTraverser : CurveNodePathTraverser
{	
	public Vector3 position;
	public Quaternion rotation;
	
	public AnimationCurve cameraMotionCurve;
	
	public float MAX_SPEED = 4;
	public float neutralInterval = 10;
	
	public ConstrainedPathTraverser(CurveNodePath path) : base(path)
	{
		
	}
	
	public override void FindClosestFromWorldPosition(Vector3 worldPosition)
	{
		float old = pathPosition;
		base.FindClosestFromWorldPosition(worldPosition);
		float delta = pathPosition - old;
		// Backward jumps up to neutralInterval are ignored; longer ones only move back by the
		// excess, e.g. -12 with 10 gives -2.
		if(delta < 0)
		{
			// Cannot move backwards
			delta += neutralInterval;
			if(delta > 0)
				delta = 0;
		}
		pathPosition = old + delta;
	}

	/// <summary>
	/// Same as transform.position to avoid allocations. :p
	/// </summary>
	/// <returns>
	/// Position at offset along path.
	/// </returns>
	/// <param name='offset'>
	/// Clamped to [0-PathLength]. So for a path of length 2, between [0,2]. Anything outside these limits will give invalid values!
	/// </param>
	public Vector3 PositionOnPath(float offset)
	{
		return path.PositionOnPath(offset);	
	}
	
	public Quaternion RotationOnPath(float offset)
    {
		return path.RotationOnPath(offset);	
	}
	
}
