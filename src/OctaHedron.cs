using System;
using UnityEngine;

public class OctaHedron : MonoBehaviour
{
	/// <summary>
	/// Fills f with unit-sphere facets and returns how many there are. f needs room for
	/// 8*4^iterations facets, for example 128 when iterations is 2.
	/// </summary>
	public static int Create(Facet3[] f, int iterations)
	{
		Vector3[] array = new Vector3[]
		{
			new Vector3(0f, 0f, 1f),
			new Vector3(0f, 0f, -1f),
			new Vector3(-1f, -1f, 0f),
			new Vector3(1f, -1f, 0f),
			new Vector3(1f, 1f, 0f),
			new Vector3(-1f, 1f, 0f)
		};
		Vector3 a = Vector3.zero;
		Vector3 a2 = Vector3.zero;
		Vector3 a3 = Vector3.zero;
		// Scaling x and y by 1/sqrt(2) puts (1,1,0) at (0.707, 0.707, 0), which has unit length.
		double num = 1.0 / Math.Sqrt(2.0);
		for (int i = 0; i < 6; i++)
		{
			array[i].x *= (float)num;
			array[i].y *= (float)num;
		}
		f[0].p1 = array[0];
		f[0].p2 = array[3];
		f[0].p3 = array[4];
		f[1].p1 = array[0];
		f[1].p2 = array[4];
		f[1].p3 = array[5];
		f[2].p1 = array[0];
		f[2].p2 = array[5];
		f[2].p3 = array[2];
		f[3].p1 = array[0];
		f[3].p2 = array[2];
		f[3].p3 = array[3];
		f[4].p1 = array[1];
		f[4].p2 = array[4];
		f[4].p3 = array[3];
		f[5].p1 = array[1];
		f[5].p2 = array[5];
		f[5].p3 = array[4];
		f[6].p1 = array[1];
		f[6].p2 = array[2];
		f[6].p3 = array[5];
		f[7].p1 = array[1];
		f[7].p2 = array[3];
		f[7].p3 = array[2];
		int num2 = 8;
		if (iterations < 1)
		{
			return num2;
		}
		for (int j = 0; j < iterations; j++)
		{
			// Snapshot of the count, so facets appended in this pass are not split again until the
			// next pass.
			int num3 = num2;
			for (int k = 0; k < num3; k++)
			{
				a.x = (f[k].p1.x + f[k].p2.x) / 2f;
				a.y = (f[k].p1.y + f[k].p2.y) / 2f;
				a.z = (f[k].p1.z + f[k].p2.z) / 2f;
				a2.x = (f[k].p2.x + f[k].p3.x) / 2f;
				a2.y = (f[k].p2.y + f[k].p3.y) / 2f;
				a2.z = (f[k].p2.z + f[k].p3.z) / 2f;
				a3.x = (f[k].p3.x + f[k].p1.x) / 2f;
				a3.y = (f[k].p3.y + f[k].p1.y) / 2f;
				a3.z = (f[k].p3.z + f[k].p1.z) / 2f;
				// Normalizing pushes the edge midpoints out onto the unit sphere.
				a.Normalize();
				a2.Normalize();
				a3.Normalize();
				f[num2].p1 = f[k].p1;
				f[num2].p2 = a;
				f[num2].p3 = a3;
				num2++;
				f[num2].p1 = a;
				f[num2].p2 = f[k].p2;
				f[num2].p3 = a2;
				num2++;
				f[num2].p1 = a2;
				f[num2].p2 = f[k].p3;
				f[num2].p3 = a3;
				num2++;
				// The parent facet is reused for the middle triangle, so each pass multiplies the
				// count by 4.
				f[k].p1 = a;
				f[k].p2 = a2;
				f[k].p3 = a3;
			}
		}
		return num2;
	}
}
