/*
 * Sphere zone that adds its camera controller to the main camera while Lemmy is inside. The
 * controller's weight depends on how near Lemmy is to the center.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class CamControllerField : MonoBehaviour
{
	private CamControllerHolder holder;
	public BaseCameraController  controller;
	public float weight = 10;
    public AnimationCurve WeightCurve = AnimationCurve.Linear(0,0,1,1);
	private SphereCollider c;
	
	void Awake()
	{
		holder = new CamControllerHolder(controller);
		holder.weight = 0;
		this.c = GetComponent<SphereCollider>();
	}
	
	void TriggeredByLemmyStay(Collider collider)
	{
		// The curve gets 1 at the center and 0 at the rim; halfway out, with the linear curve and
		// weight 10, the weight is 5.
		holder.weight = weight * WeightCurve.Evaluate(1 - ((Lemmy.Instance.transform.position - this.transform.position).magnitude / c.radius));
	}

	void TriggeredByLemmyExit(Collider collider)
	{
		RemoveCamController();
	}
	
	void TriggeredByLemmyEnter(Collider collider)
	{
		// Starts at zero, so the controller blends in as stay updates raise it.
		holder.weight = 0;
        MainCamera.Instance.AddCamControllerHolder(holder);
	}
	
	public void RemoveCamController()
	{
		MainCamera.Instance.RemoveCamControllerHolder(holder);
	}
}
