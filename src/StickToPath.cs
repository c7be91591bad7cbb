/*
 * Runs in edit mode and places an object on a CurveNodePath at a given distance, storing the node
 * and the offset from it. It applies a local position and rotation expressed in the path's frame
 * at that distance.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StickToPath : EditorBehaviour
{
	public float pathPosition
	{
		get
		{
			// Returns 0 while either reference is unassigned.
			if (curveNode == null || path == null)
				return 0f;
			return curveNode.distanceFromFirst + localNodePos;
		}
	}

	public CurveNodePath path;
	public CurveNode curveNode;
	public float localNodePos;

	public Vector3 pathLocalPosition = Vector3.zero;
	public Quaternion pathLocalRotation = Quaternion.identity;
	
	void LateUpdate()
	{

	}

	public void PlaceOnPath(float pathPos)
	{
		if (path == null)
			return;

		curveNode = path.NodeAtDistance (pathPos);
		localNodePos = pathPos - curveNode.distanceFromFirst;

		var mat = path.MatrixOnPath( curveNode.distanceFromFirst + localNodePos );
		// Maps the local offset through the path frame. Worked example: a pathLocalPosition of (0,
		// 1, 0) lands one unit along the frame's up axis.
		transform.position = mat.MultiplyPoint3x4 (pathLocalPosition);
		transform.rotation = path.RotationOnPath (curveNode.distanceFromFirst + localNodePos) * pathLocalRotation;
	}
}
