using UnityEngine;

/// <summary>
/// While enabled, pushes Lemmy straight away from this point when he is within radius.
/// </summary>
public class PointForceField : MonoBehaviour
{
	public float radius = 1f;
	public float force = 100f;

	void FixedUpdate()
	{
		Vector3 away = Lemmy.Transform.position - transform.position;
		if (away.sqrMagnitude < radius.Squared())
		{
			Lemmy.Instance.GetComponent<Rigidbody>().AddForce(away.normalized * force);
		}
	}
}
