/*
 * Builds a unit icosahedron and cuts its surface into strips of sphere points for drawing. The
 * icosahedron has a top pole, an upper ring of five, a lower ring of five turned by 36 degrees,
 * and a bottom pole. GeoSphereStrips groups these into five pole-to-pole wedges and splits each
 * wedge into segments rows. It walks each row as a zigzag of points projected back onto the unit
 * sphere, leaving the radius in w for the caller to apply.
 */
using System;
using UnityEngine;

internal class IcosaHedron
{
	public static Vector3[] regularIcosaVerts()
	{
		float sqrt5 = (float)Math.Sqrt(5.0);
		// 1/sqrt(5), about 0.447, is the height of both rings, and 2/sqrt(5) is their radius, so
		// every vertex lies at distance 1; for example, (0, h, 2h) has length sqrt(5)·h = 1.
		float ringHeight = sqrt5 / 5f;
		// The ring radius 2/sqrt(5) times the cosine and sine of 36 and 72 degrees, vertex 1 lying at 0 degrees.
		float ringCos36 = (5f + sqrt5) / 10f;
		float ringCos72 = (5f - sqrt5) / 10f;
		// Each scaled sine squared equals the other scaled cosine, e.g. ringSin72² = 0.8·sin²72 ≈
		// 0.7236 = ringCos36, so a square root yields it.
		float ringSin72 = (float)Math.Sqrt(ringCos36);
		float ringSin36 = (float)Math.Sqrt(ringCos72);
		Vector3[] verts = new Vector3[12];
		verts[0] = Vector3.up;
		verts[1] = new Vector3(0f, ringHeight, 2f * ringHeight);
		verts[2] = new Vector3(ringSin72, ringHeight, ringCos72);
		verts[3] = new Vector3(ringSin36, ringHeight, -ringCos36);
		verts[4] = new Vector3(-ringSin36, ringHeight, -ringCos36);
		verts[5] = new Vector3(-ringSin72, ringHeight, ringCos72);
		verts[6] = new Vector3(ringSin36, -ringHeight, ringCos36);
		verts[7] = new Vector3(ringSin72, -ringHeight, -ringCos72);
		verts[8] = new Vector3(0f, -ringHeight, -2f * ringHeight);
		verts[9] = new Vector3(-ringSin72, -ringHeight, -ringCos72);
		verts[10] = new Vector3(-ringSin36, -ringHeight, ringCos36);
		verts[11] = -Vector3.up;
		// Every ring vertex already has length 1 in exact arithmetic, so normalizing only trims
		// float rounding.
		verts[1].Normalize();
		verts[2].Normalize();
		verts[3].Normalize();
		verts[4].Normalize();
		verts[5].Normalize();
		verts[6].Normalize();
		verts[7].Normalize();
		verts[8].Normalize();
		verts[9].Normalize();
		verts[10].Normalize();
		return verts;
	}

	public static Vector4[,] GeoSphereStrips(float radius, int segments)
	{
		Vector3[] icosaVerts = IcosaHedron.regularIcosaVerts();
		// Each wedge holds six vertices. Slot 0 is the top pole and slot 5 the bottom pole. Slot 3
		// is upper vertex j and slot 1 the next upper vertex. Slot 4 is lower vertex j and slot 2
		// the next lower vertex. Wedge 4 wraps back to vertices 1 and 6.
		Vector3[,] wedgeVerts = new Vector3[5, 6];
		for (int i = 0; i != 5; i++)
		{
			wedgeVerts[i, 0] = icosaVerts[0];
			wedgeVerts[i, 3] = icosaVerts[i + 1];
			wedgeVerts[i, 4] = icosaVerts[i + 6];
			wedgeVerts[i, 5] = icosaVerts[11];
		}
		wedgeVerts[0, 1] = icosaVerts[2];
		wedgeVerts[0, 2] = icosaVerts[7];
		wedgeVerts[1, 1] = icosaVerts[3];
		wedgeVerts[1, 2] = icosaVerts[8];
		wedgeVerts[2, 1] = icosaVerts[4];
		wedgeVerts[2, 2] = icosaVerts[9];
		wedgeVerts[3, 1] = icosaVerts[5];
		wedgeVerts[3, 2] = icosaVerts[10];
		wedgeVerts[4, 1] = icosaVerts[1];
		wedgeVerts[4, 2] = icosaVerts[6];
		Vector3[] upperCorners = new Vector3[4];
		Vector3[] lowerCorners = new Vector3[4];
		// There is one row per wedge and segment, with 4·segments+2 points per row. Columns up to
		// 2·segments+1 cover the upper quad (slots 3,0,4,1), and the rest cover the lower quad
		// (slots 4,1,5,2).
		Vector4[,] strips = new Vector4[5 * segments, 4 * segments + 2];
		for (int j = 0; j != 5; j++)
		{
			for (int k = 0; k != segments; k++)
			{
				// Row k spans the fractions k/segments to (k+1)/segments along the wedge edges.
				// lowerCorners 0 and 2 equal upperCorners 1 and 3, so the two halves of a row meet
				// without a gap.
				upperCorners[0] = Vector3.Lerp(wedgeVerts[j, 3], wedgeVerts[j, 0], (float)k / (float)segments);
				upperCorners[0].Normalize();
				upperCorners[1] = Vector3.Lerp(wedgeVerts[j, 4], wedgeVerts[j, 1], (float)k / (float)segments);
				upperCorners[1].Normalize();
				upperCorners[2] = Vector3.Lerp(wedgeVerts[j, 3], wedgeVerts[j, 0], (float)(k + 1) / (float)segments);
				upperCorners[2].Normalize();
				upperCorners[3] = Vector3.Lerp(wedgeVerts[j, 4], wedgeVerts[j, 1], (float)(k + 1) / (float)segments);
				upperCorners[3].Normalize();
				lowerCorners[0] = Vector3.Lerp(wedgeVerts[j, 4], wedgeVerts[j, 1], (float)k / (float)segments);
				lowerCorners[0].Normalize();
				lowerCorners[1] = Vector3.Lerp(wedgeVerts[j, 5], wedgeVerts[j, 2], (float)k / (float)segments);
				lowerCorners[1].Normalize();
				lowerCorners[2] = Vector3.Lerp(wedgeVerts[j, 4], wedgeVerts[j, 1], (float)(k + 1) / (float)segments);
				lowerCorners[2].Normalize();
				lowerCorners[3] = Vector3.Lerp(wedgeVerts[j, 5], wedgeVerts[j, 2], (float)(k + 1) / (float)segments);
				lowerCorners[3].Normalize();
				strips[j * segments + k, 0] = new Vector4(upperCorners[2].x, upperCorners[2].y, upperCorners[2].z, radius);
				strips[j * segments + k, 1] = new Vector4(upperCorners[0].x, upperCorners[0].y, upperCorners[0].z, radius);
				strips[j * segments + k, 2 * segments + 1] = new Vector4(upperCorners[0].x, upperCorners[0].y, upperCorners[0].z, radius);
				int column = 2;
				// For segments = 1, a row of wedge j reads top, upper j, upper j+1, lower j, lower
				// j+1, bottom, so each consecutive triple is one icosahedron face.
				for (int l = 1; l <= segments; l++)
				{
					float fraction = (float)l / (float)segments;
					Vector3 point = Vector3.Lerp(upperCorners[2], upperCorners[3], fraction);
					point.Normalize();
					strips[j * segments + k, column] = new Vector4(point.x, point.y, point.z, radius);
					point = Vector3.Lerp(upperCorners[0], upperCorners[1], fraction);
					point.Normalize();
					strips[j * segments + k, column + 1] = new Vector4(point.x, point.y, point.z, radius);
					point = Vector3.Lerp(lowerCorners[2], lowerCorners[3], fraction);
					point.Normalize();
					strips[j * segments + k, 2 * segments + column] = new Vector4(point.x, point.y, point.z, radius);
					point = Vector3.Lerp(lowerCorners[0], lowerCorners[1], fraction);
					point.Normalize();
					strips[j * segments + k, 2 * segments + column + 1] = new Vector4(point.x, point.y, point.z, radius);
					column += 2;
				}
			}
		}
		return strips;
	}
}
