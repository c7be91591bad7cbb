using UnityEngine;

/// <summary>
/// A trigger that tentacle tips and claws let go in: one entering it goes back to idle, and with
/// ReleaseOnStay so does any tentacle tip still inside.
/// </summary>
public class TentacleReleaseTrigger : MonoBehaviour
{
	public bool ReleaseOnStay;

	/// <summary>
	/// Sent by the trigger of a tentacle tip or of a claw; both go back to idle through ToIdle.
	/// </summary>
	void OnTentacleTriggerEnter(MonoBehaviour tip)
	{
		tip.SendMessage("ToIdle");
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
