/*
 * A sphere is given by a center in section-local space and a radius. Each CheckOverlap moves
 * centers into a shared space with the given matrices and compares squared distance, strictly,
 * with Squared() of the summed radii.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ElvaRen.Framework;
using System.Xml.Serialization;

namespace ElvaRen.LevelSections
{
	[Serializable]
	public class SpatialBlob
	{
		public Vector3 position;
		public float radius;

		/// <summary>
		/// Returns the index of the first other blob that passes the test, or -1 when none passes
		/// or the list is empty.
		/// </summary>
		public int CheckOverlap(List<SpatialBlob> otherBlobs, Matrix4x4 thisBlobMatrix, Matrix4x4 otherBlobsMatrix)
		{
			Vector3 position = thisBlobMatrix.MultiplyPoint3x4(this.position);
			for(int i = 0; i < otherBlobs.Count; ++i)
			{
				float radiusSqr = (otherBlobs[i].radius + radius).Squared();
				Vector3 otherPos = otherBlobsMatrix.MultiplyPoint3x4(otherBlobs[i].position);

				if( (otherPos - position).sqrMagnitude < radiusSqr )
				{
					return i;
				}
			}
			return -1;
		}

		public bool CheckOverlap(SpatialBlob otherBlob, Matrix4x4 thisBlobMatrix, Matrix4x4 otherBlobMatrix)
		{
			// Returns true under the same strict comparison used by the list overload.
			float radiusSqr = (otherBlob.radius + radius).Squared();
            Vector3 otherPos = otherBlobMatrix.MultiplyPoint3x4(otherBlob.position);
			Vector3 position = thisBlobMatrix.MultiplyPoint3x4(this.position);
				
			if( (otherPos - position).sqrMagnitude < radiusSqr )
			{
				return true;
			}
			return false;
		}
	}
}
