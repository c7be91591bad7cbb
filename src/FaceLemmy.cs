using UnityEngine;

/// <summary>
/// Turns the enemy towards Lemmy around its own up axis while enabled.
/// </summary>
public class FaceLemmy : MonoBehaviour
{
	public float turnSpeed = 2f;

	void Update()
	{
		Quaternion look = Quaternion.LookRotation(Lemmy.Transform.position - transform.position, transform.up);
		transform.rotation = Quaternion.Slerp(transform.rotation, look, turnSpeed * Time.deltaTime);
	}
}
