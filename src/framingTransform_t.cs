/*
 * Pose data used in camera framing. Copy transfers position, rotation, blendWeight and gridOffset
 * into an existing instance.
 */
using UnityEngine;

public sealed class framingTransform_t
{
	public Vector3 position;

	public Quaternion rotation;

	public Vector3 up;

	public float blendWeight;

	public Vector3 gridOffset;

	public framingTransform_t()
	{
		this.position = Vector3.zero;
		this.rotation = Quaternion.identity;
	}

	/// <summary>
	/// The up field is not copied; returning destination lets the call be used inline.
	/// </summary>
	public static framingTransform_t Copy(framingTransform_t destination, framingTransform_t source)
	{
		destination.position = source.position;
		destination.rotation = source.rotation;
		destination.blendWeight = source.blendWeight;
		destination.gridOffset = source.gridOffset;
		return destination;
	}
}
