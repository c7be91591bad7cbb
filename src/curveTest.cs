using UnityEngine;

public class curveTest : MonoBehaviour {

	ConstrainedPathTraverser _pathTraverserTarget;

	// Use this for initialization
	void Start () 
	{
		_pathTraverserTarget = new ConstrainedPathTraverser(CameraPathHandler.Instance.MainPath);

		_pathTraverserTarget.FindClosestFromWorldPosition(transform.position);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Re-projects every frame and draws a debug line from this object to the projected point.
		_pathTraverserTarget.FindClosestFromWorldPosition(transform.position);
		Debug.DrawLine (transform.position, _pathTraverserTarget.position, Color.magenta);
	}
}
