/*
 * Each frame, moves this object to the point on the main path closest to followThis, pushed along
 * the path by offset, and copies the rotation at that point.
 */
using UnityEngine;

public class FollowOnCurve : MonoBehaviour 
{
	CurveNodePathTraverser pathTraverser;
	public Transform followThis;
	public float offset;
	// Use this for initialization
	void Start () 
	{
		pathTraverser = new CurveNodePathTraverser (CameraPathHandler.Instance.MainPath);
	}
	
	// Update is called once per frame
	void Update () 
	{
		pathTraverser.FindClosestFromWorldPosition (followThis.position);
		// Going through the setter re-resolves the node, so an offset can carry the position past
		// the current segment.
		pathTraverser.pathPosition += offset;
		transform.position = pathTraverser.CurrentWorldPosition ();
		transform.rotation = pathTraverser.CurrentWorldRotation ();
	}
}
