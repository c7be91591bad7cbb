/*
 * Fills a caller-supplied facet array with the eight faces of a unit octahedron and returns how
 * many facets are filled. Each subdivision pass splits every facet into four, using its edge
 * midpoints pushed out to the unit sphere. The array therefore needs 8·4^iterations entries; for
 * example, 2 iterations give 8, then 32, then 128.
 */
using System;
using UnityEngine;

public class OctaHedron : MonoBehaviour
{
	public static int Create(Facet3[] f, int iterations)
	{
		Vector3[] vertices = new Vector3[]
		{
			new Vector3(0f, 0f, 1f),
			new Vector3(0f, 0f, -1f),
			new Vector3(-1f, -1f, 0f),
			new Vector3(1f, -1f, 0f),
			new Vector3(1f, 1f, 0f),
			new Vector3(-1f, 1f, 0f)
		};
		Vector3 mid12 = Vector3.zero;
		Vector3 mid23 = Vector3.zero;
		Vector3 mid31 = Vector3.zero;
		// Scaling x and y by 1/sqrt(2) brings the four equator vertices, such as (1,1,0), to
		// length 1 like the poles.
		double scale = 1.0 / Math.Sqrt(2.0);
		for (int i = 0; i < 6; i++)
		{
			vertices[i].x *= (float)scale;
			vertices[i].y *= (float)scale;
		}
		f[0].p1 = vertices[0];
		f[0].p2 = vertices[3];
		f[0].p3 = vertices[4];
		f[1].p1 = vertices[0];
		f[1].p2 = vertices[4];
		f[1].p3 = vertices[5];
		f[2].p1 = vertices[0];
		f[2].p2 = vertices[5];
		f[2].p3 = vertices[2];
		f[3].p1 = vertices[0];
		f[3].p2 = vertices[2];
		f[3].p3 = vertices[3];
		f[4].p1 = vertices[1];
		f[4].p2 = vertices[4];
		f[4].p3 = vertices[3];
		f[5].p1 = vertices[1];
		f[5].p2 = vertices[5];
		f[5].p3 = vertices[4];
		f[6].p1 = vertices[1];
		f[6].p2 = vertices[2];
		f[6].p3 = vertices[5];
		f[7].p1 = vertices[1];
		f[7].p2 = vertices[3];
		f[7].p3 = vertices[2];
		int facetCount = 8;
		if (iterations < 1)
		{
			return facetCount;
		}
		for (int j = 0; j < iterations; j++)
		{
			int facetsBeforePass = facetCount;
			// Only facets present before this pass are split. The three corner pieces are appended
			// at the end, and the original slot becomes the middle piece.
			for (int k = 0; k < facetsBeforePass; k++)
			{
				mid12.x = (f[k].p1.x + f[k].p2.x) / 2f;
				mid12.y = (f[k].p1.y + f[k].p2.y) / 2f;
				mid12.z = (f[k].p1.z + f[k].p2.z) / 2f;
				mid23.x = (f[k].p2.x + f[k].p3.x) / 2f;
				mid23.y = (f[k].p2.y + f[k].p3.y) / 2f;
				mid23.z = (f[k].p2.z + f[k].p3.z) / 2f;
				mid31.x = (f[k].p3.x + f[k].p1.x) / 2f;
				mid31.y = (f[k].p3.y + f[k].p1.y) / 2f;
				mid31.z = (f[k].p3.z + f[k].p1.z) / 2f;
				mid12.Normalize();
				mid23.Normalize();
				mid31.Normalize();
				f[facetCount].p1 = f[k].p1;
				f[facetCount].p2 = mid12;
				f[facetCount].p3 = mid31;
				facetCount++;
				f[facetCount].p1 = mid12;
				f[facetCount].p2 = f[k].p2;
				f[facetCount].p3 = mid23;
				facetCount++;
				f[facetCount].p1 = mid23;
				f[facetCount].p2 = f[k].p3;
				f[facetCount].p3 = mid31;
				facetCount++;
				f[k].p1 = mid12;
				f[k].p2 = mid23;
				f[k].p3 = mid31;
			}
		}
		return facetCount;
	}
}
