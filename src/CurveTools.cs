using UnityEngine;


public class CurveTools
{
	public static float NextMinAngle( CurveNodePathTraverser pathTraverser, float fromPosition, float maxDistance, float minAngle )
	{
		const float Stride = 3f;

		return NextMinAngle( pathTraverser, fromPosition, maxDistance, minAngle, Stride );
	}

	public static float NextMinAngle( CurveNodePathTraverser pathTraverser, float fromPosition, float maxDistance, float minAngle, float stride )
	{
		// Cosine of the minimum angle: a value of 30 degrees gives about 0.866.
		float cosThreshold = Mathf.Cos( Mathf.Deg2Rad * minAngle );

		Vector3 p1 = pathTraverser.path.PositionOnPath( fromPosition );

		// Walks in fixed steps and compares the directions of consecutive chords. It returns the
		// first step position where the turn exceeds the threshold.
		for ( float i = fromPosition + stride; i < fromPosition + maxDistance; i += stride )
		{
			Vector3 p2 = pathTraverser.path.PositionOnPath( i );
			Vector3 p3 = pathTraverser.path.PositionOnPath( i + stride );

			Vector3 d1 = (p2 - p1).normalized;
			Vector3 d2 = (p3 - p2).normalized;
			float cosAngle = Vector3.Dot( d1, d2 );
			if ( cosAngle < cosThreshold )
			{
				return i;
			}

			p1 = p2;
		}

		// When nothing is found, the result is offset from fromPosition, matching the loop
		// which stops at maxDistance measured from fromPosition.
		return fromPosition + maxDistance;
	}

	/// <summary>
	/// Returns 0 for parallel forward vectors and rises to 1 at 90 degrees or more, because
	/// negative dot products clamp to 0.
	/// </summary>
	public static float CurveCosTerm(CurveNodePathTraverser pathTraverser, float distancePointA, float distancePointB)
	{
		Vector3 p1 = pathTraverser.path.RotationOnPath( distancePointA ) * Vector3.forward;
		Vector3 p2 = pathTraverser.path.RotationOnPath( distancePointB ) * Vector3.forward;
		float cosAngle = Mathf.Max( 0.0f, Vector3.Dot( p1, p2 ) );

		return 1f - Mathf.Clamp01 (cosAngle);
	}

	/// <summary>
	/// Places the object on the path, then pulls it back along the path direction by its distance
	/// from the camera.
	/// </summary>
	public static void TransformFromCurvePosition( ref framingTransform_t obj, CurveNodePathTraverser pathTraverser, Camera camera, float fromPosition )
	{
		obj.position = pathTraverser.path.PositionOnPath( fromPosition );

		obj.rotation = pathTraverser.path.RotationOnPath( fromPosition );

		var dist = Vector3.Distance (obj.position, camera.transform.position);

		//Need to offset if the origin is behind the camera playing dolly track.
		obj.position -= pathTraverser.path.ForwardVectorOnPath( fromPosition ) * dist;
	}
}
