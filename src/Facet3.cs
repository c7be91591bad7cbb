using UnityEngine;

/// <summary>
/// One triangle of a subdivided sphere. A struct, so an array of them can be filled in place.
/// </summary>
public struct Facet3
{
	public Vector3 p1;
	public Vector3 p2;
	public Vector3 p3;
}
