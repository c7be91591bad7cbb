using UnityEngine;

/// <summary>
/// One piece of a split mesh and where it sits relative to the split object's parent.
/// </summary>
public class SubMesh
{
	public Mesh mesh;
	public Vector3 localPosition;
}
