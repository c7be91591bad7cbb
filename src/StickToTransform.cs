/*
 * Holds this object at a fixed offset from another transform. StickTo records the current position
 * and rotation in the target's local space, and DoUpdate reapplies them in world space. As a
 * result, the object follows the target's moves and turns.
 */
using ElvaRen.Framework;
using UnityEngine;

public class StickToTransform : BatchedBehavior<StickToTransformBatcher, StickToTransform>
{
	public Transform stickTo;

	public bool disablePosition;

	public bool disableRotation;

	public Vector3 stickToLocalPosition = Vector3.zero;

	public Quaternion stickToLocalRotation = Quaternion.identity;

	public bool useLateUpdate = true;

	public bool useUpdate;

	public bool useFixedUpdate;

	/// <summary>
	/// Hides Component.transform with a reference cached in Awake. Awake runs during AddComponent
	/// on an active object, so the static StickTo can rely on it.
	/// </summary>
	private Transform transform;

	protected override void OnEnable()
	{
		base.OnEnable();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	public void StickTo(Transform stickTo)
	{
		this.stickTo = stickTo;
		this.UpdateLocalPosition();
	}

	private void Awake()
	{
		this.transform = base.transform;
	}

	public void DoUpdate()
	{
		// Does nothing while the target is unassigned or destroyed.
		if (!this.stickTo)
		{
			return;
		}
		if (!this.disablePosition)
		{
			this.transform.position = this.stickTo.TransformPoint(this.stickToLocalPosition);
		}
		if (!this.disableRotation)
		{
			this.transform.rotation = this.stickTo.rotation * this.stickToLocalRotation;
		}
	}

	private void UpdateLocalPosition()
	{
		this.stickToLocalPosition = this.stickTo.InverseTransformPoint(this.transform.position);
		// Stored so that stickTo.rotation times this value restores the current rotation; stickTo
		// must be non-null here.
		this.stickToLocalRotation = Quaternion.Inverse(this.stickTo.rotation) * this.transform.rotation;
	}

	public static StickToTransform StickTo(GameObject target, Transform stickTo)
	{
		StickToTransform stickToTransform = target.GetComponent<StickToTransform>();
		if (stickToTransform == null)
		{
			stickToTransform = target.AddComponent<StickToTransform>();
		}
		stickToTransform.StickTo(stickTo);
		return stickToTransform;
	}
}
