using UnityEngine;

/// <summary>
/// A force along a path: while forceActive, Lemmy within radius of the path is pushed the way the
/// path runs at the point nearest to him. Level actions switch it on and off.
/// </summary>
public class CurveForceField : MonoBehaviour
{
	public CurveNodePath path;
	public float radius = 20f;
	public float force = 100f;
	public bool forceActive;

	void FixedUpdate()
	{
		if (!forceActive)
		{
			return;
		}
		Vector3 lemmyPosition = Lemmy.Transform.position;
		float pathPosition = path.GetClosestPathPosition(lemmyPosition);
		if ((path.PositionOnPath(pathPosition) - lemmyPosition).sqrMagnitude < radius.Squared())
		{
			Lemmy.Instance.GetComponent<Rigidbody>().AddForce(path.ForwardVectorOnPath(pathPosition) * force);
		}
	}
}
