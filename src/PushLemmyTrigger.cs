/*
 * While Lemmy stays inside this collider, global Physics.gravity is replaced by the force vector
 * rotated by the trigger's rotation, and that same value is published in CurrentPush. When Lemmy
 * leaves, the component is disabled or a Lemmy is about to spawn, both are set to zero.
 */
using UnityEngine;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;

[RequireComponent(typeof(Collider))]
public class PushLemmyTrigger : MonoBehaviour
{
	public Vector3 force;
		
	public static Vector3 CurrentPush;

	void Start()
	{	
		MessageSystem.Register<BeforeLemmySpawned>(OnBeforeLemmySpawned, gameObject);
	}

	void TriggeredByLemmyStay(Collider collider)
	{
		// The force is given in the trigger's local frame, so turning the trigger turns the push.
		CurrentPush = transform.rotation * force;
		Physics.gravity = CurrentPush;
	}
	void OnDisable()
	{
		CurrentPush = Vector3.zero;
		Physics.gravity = CurrentPush;
	}
	void OnBeforeLemmySpawned(BeforeLemmySpawned message)
	{
		CurrentPush = Vector3.zero;
		Physics.gravity = CurrentPush;
	}
	void TriggeredByLemmyExit()
	{
		CurrentPush = Vector3.zero;
		Physics.gravity = CurrentPush;
	}
}
