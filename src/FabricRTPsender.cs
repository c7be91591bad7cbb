/*
 * Posts its event once at start, then each frame sends a parameter that moves smoothly between 0
 * and 1.
 */
using UnityEngine;
using ElvaRen.Framework;
public class FabricRTPsender : MonoBehaviour
{
	public FabricAudioEventTrigger fabricEventTrigger;

	private void Start()
	{
		fabricEventTrigger.PostEvent();
	}

	private void Update()
	{
		// Sin gives -1 to 1; adding 1 and halving maps that to 0 to 1, for example 0 at -1 and 0.5
		// at 0.
		fabricEventTrigger.PostRTP((Mathf.Sin(Time.realtimeSinceStartup) + 1) * 0.5f, gameObject);
	}
}
