using System;
using UnityEngine;

internal class IcosaHedron
{
	/// <summary>
	/// Returns 12 unit vertices: 0 is the top, 1 to 5 form the upper ring, 6 to 10 the lower ring,
	/// and 11 the bottom.
	/// </summary>
	public static Vector3[] regularIcosaVerts()
	{
		float num = (float)Math.Sqrt(5.0);
		// 1/sqrt(5), roughly 0.447, is the height of both rings; vertex 1 is (0, 0.447, 0.894),
		// which has length 1.
		float num2 = num / 5f;
		float num3 = (5f + num) / 10f;
		float num4 = (5f - num) / 10f;
		float num5 = (float)Math.Sqrt((double)num3);
		float num6 = (float)Math.Sqrt((double)num4);
		Vector3[] array = new Vector3[12];
		array[0] = Vector3.up;
		array[1] = new Vector3(0f, num2, 2f * num2);
		array[2] = new Vector3(num5, num2, num4);
		array[3] = new Vector3(num6, num2, -num3);
		array[4] = new Vector3(-num6, num2, -num3);
		array[5] = new Vector3(-num5, num2, num4);
		array[6] = new Vector3(num6, -num2, num3);
		array[7] = new Vector3(num5, -num2, -num4);
		array[8] = new Vector3(0f, -num2, -2f * num2);
		array[9] = new Vector3(-num5, -num2, -num4);
		array[10] = new Vector3(-num6, -num2, num3);
		array[11] = -Vector3.up;
		// These values are already unit length, so normalizing only removes float rounding.
		array[1].Normalize();
		array[2].Normalize();
		array[3].Normalize();
		array[4].Normalize();
		array[5].Normalize();
		array[6].Normalize();
		array[7].Normalize();
		array[8].Normalize();
		array[9].Normalize();
		array[10].Normalize();
		return array;
	}

	/// <summary>
	/// Returns 5*segments rows of 4*segments+2 points each, as unit directions with the radius in
	/// w; for example segments = 2 gives 10 rows of 10 points.
	/// </summary>
	public static Vector4[,] GeoSphereStrips(float radius, int segments)
	{
		Vector3[] array = IcosaHedron.regularIcosaVerts();
		// For each of the 5 wedges: 0 is the top, 3 and 4 are this wedge's upper and lower
		// vertices, 1 and 2 the neighbouring wedge's, and 5 is the bottom.
		Vector3[,] array2 = new Vector3[5, 6];
		for (int i = 0; i != 5; i++)
		{
			array2[i, 0] = array[0];
			array2[i, 3] = array[i + 1];
			array2[i, 4] = array[i + 6];
			array2[i, 5] = array[11];
		}
		array2[0, 1] = array[2];
		array2[0, 2] = array[7];
		array2[1, 1] = array[3];
		array2[1, 2] = array[8];
		array2[2, 1] = array[4];
		array2[2, 2] = array[9];
		array2[3, 1] = array[5];
		array2[3, 2] = array[10];
		array2[4, 1] = array[1];
		array2[4, 2] = array[6];
		Vector3[] array3 = new Vector3[4];
		Vector3[] array4 = new Vector3[4];
		Vector4[,] array5 = new Vector4[5 * segments, 4 * segments + 2];
		for (int j = 0; j != 5; j++)
		{
			for (int k = 0; k != segments; k++)
			{
				// Every lerped point is normalized so it lies on the unit sphere instead of on a
				// flat face.
				array3[0] = Vector3.Lerp(array2[j, 3], array2[j, 0], (float)k / (float)segments);
				array3[0].Normalize();
				array3[1] = Vector3.Lerp(array2[j, 4], array2[j, 1], (float)k / (float)segments);
				array3[1].Normalize();
				array3[2] = Vector3.Lerp(array2[j, 3], array2[j, 0], (float)(k + 1) / (float)segments);
				array3[2].Normalize();
				array3[3] = Vector3.Lerp(array2[j, 4], array2[j, 1], (float)(k + 1) / (float)segments);
				array3[3].Normalize();
				array4[0] = Vector3.Lerp(array2[j, 4], array2[j, 1], (float)k / (float)segments);
				array4[0].Normalize();
				array4[1] = Vector3.Lerp(array2[j, 5], array2[j, 2], (float)k / (float)segments);
				array4[1].Normalize();
				array4[2] = Vector3.Lerp(array2[j, 4], array2[j, 1], (float)(k + 1) / (float)segments);
				array4[2].Normalize();
				array4[3] = Vector3.Lerp(array2[j, 5], array2[j, 2], (float)(k + 1) / (float)segments);
				array4[3].Normalize();
				// Row j*segments+k holds band k of wedge j; consecutive points alternate between
				// two edges, so drawing them as a polyline gives the triangle edges.
				array5[j * segments + k, 0] = new Vector4(array3[2].x, array3[2].y, array3[2].z, radius);
				array5[j * segments + k, 1] = new Vector4(array3[0].x, array3[0].y, array3[0].z, radius);
				array5[j * segments + k, 2 * segments + 1] = new Vector4(array3[0].x, array3[0].y, array3[0].z, radius);
				int num = 2;
				for (int l = 1; l <= segments; l++)
				{
					float num2 = (float)l / (float)segments;
					Vector3 vector = Vector3.Lerp(array3[2], array3[3], num2);
					vector.Normalize();
					array5[j * segments + k, num] = new Vector4(vector.x, vector.y, vector.z, radius);
					vector = Vector3.Lerp(array3[0], array3[1], num2);
					vector.Normalize();
					array5[j * segments + k, num + 1] = new Vector4(vector.x, vector.y, vector.z, radius);
					vector = Vector3.Lerp(array4[2], array4[3], num2);
					vector.Normalize();
					array5[j * segments + k, 2 * segments + num] = new Vector4(vector.x, vector.y, vector.z, radius);
					vector = Vector3.Lerp(array4[0], array4[1], num2);
					vector.Normalize();
					array5[j * segments + k, 2 * segments + num + 1] = new Vector4(vector.x, vector.y, vector.z, radius);
					num += 2;
				}
			}
		}
		return array5;
	}
}
