using UnityEngine;

/// <summary>
/// A trigger that tentacle tips let go in: a tip entering it goes back to idle, and with
/// ReleaseOnStay so does any tip still inside.
/// </summary>
public class TentacleReleaseTrigger : MonoBehaviour
{
	public bool ReleaseOnStay;

	/// <summary>
	/// Sent by the tip's own trigger.
	/// </summary>
	void OnTentacleTriggerEnter(TentacleTip tip)
	{
		tip.ToIdle();
	}

	void OnTriggerStay(Collider collider)
	{
		if (!ReleaseOnStay)
		{
			return;
		}
		TentacleTip tip = collider.GetComponent<TentacleTip>();
		if (tip != null && !tip.isAvailable)
		{
			tip.ToIdle();
		}
	}
}
