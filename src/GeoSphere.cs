using UnityEngine;

/// <summary>
/// Draws a geosphere wireframe gizmo built from IcosaHedron strips.
/// </summary>
public class GeoSphere : MonoBehaviour
{
	public int segments = 1;

	public float radius = 1f;

	private void OnDrawGizmos()
	{
		// Clamping writes back to the fields, so the inspector shows the clamped values.
		this.segments = Mathf.Max(1, this.segments);
		this.segments = Mathf.Min(100, this.segments);
		this.radius = Mathf.Max(0.01f, this.radius);
		Vector4[,] array = IcosaHedron.GeoSphereStrips(this.radius, this.segments);
		for (int i = 0; i != this.segments * 5; i++)
		{
			// Equals Vector3.zero and marks that there is no previous point yet; drawn points
			// never reach it because they have length of at least 0.01.
			Vector3 vector = Vector3.zero * -1f;
			for (int j = 0; j != this.segments * 4 + 2; j++)
			{
				Vector3 a = new Vector3(array[i, j].x, array[i, j].y, array[i, j].z) * array[i, j].w;
				if (vector != Vector3.zero * -1f)
				{
					Gizmos.DrawLine(a, vector);
				}
				vector = a;
			}
		}
	}
}
