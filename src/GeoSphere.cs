/*
 * Draws a wireframe geodesic sphere as editor gizmos. It clamps the inspector values, fetches the
 * strips, and joins consecutive points of each strip with lines, scaling each unit direction by
 * the radius stored in w.
 */
using UnityEngine;

public class GeoSphere : MonoBehaviour
{
	public int segments = 1;

	public float radius = 1f;

	private void OnDrawGizmos()
	{
		this.segments = Mathf.Max(1, this.segments);
		this.segments = Mathf.Min(100, this.segments);
		this.radius = Mathf.Max(0.01f, this.radius);
		Vector4[,] strips = IcosaHedron.GeoSphereStrips(this.radius, this.segments);
		for (int i = 0; i != this.segments * 5; i++)
		{
			Vector3 previous = Vector3.zero * -1f;
			for (int j = 0; j != this.segments * 4 + 2; j++)
			{
				Vector3 point = new Vector3(strips[i, j].x, strips[i, j].y, strips[i, j].z) * strips[i, j].w;
				if (previous != Vector3.zero * -1f)
				{
					Gizmos.DrawLine(point, previous);
				}
				previous = point;
			}
		}
	}
}
