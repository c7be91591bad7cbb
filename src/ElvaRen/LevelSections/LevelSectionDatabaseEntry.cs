/*
 * One level section is described by a ScriptableObject holding its scene paths, sectionID,
 * gameplay data and editor data. The instance CheckSpatialOverlap tests two placed sections blob
 * against blob. The static version chains end node matrices along a sequence to place each section
 * after the one before it, then tests every pair for overlap.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ElvaRen.Framework;

namespace ElvaRen.LevelSections
{
	[Serializable]
	[Hidden]
	public class LevelSectionDatabaseEntry : ScriptableObject {

		public string workScenePath;
		public string optimizedScenePath;

		public string sectionID = string.Empty;

		public LevelSectionData data = new LevelSectionData();
		public LevelSectionEditorData editorData = new LevelSectionEditorData();

		public override string ToString()
		{
			return sectionID;
		}

		public string GetBuildScenePath()
		{
			// The optimized scene is preferred; the work scene is used when no optimized path is
			// set.
			return string.IsNullOrEmpty(optimizedScenePath) ? workScenePath : optimizedScenePath;
		}

		/// <summary>
		/// First a coarse superBlob test, then each of this entry's blobs against all of the
		/// other's. Returns the index of this entry's first overlapping blob, or -1.
		/// </summary>
		public int CheckSpatialOverlap(LevelSectionDatabaseEntry otherEntry, Matrix4x4 thisEntryMatrix, Matrix4x4 otherEntryMatrix)
		{
			if(data.superBlob.CheckOverlap(otherEntry.data.superBlob, thisEntryMatrix, otherEntryMatrix))
			{
				for(int i = 0; i < data.blobs.Count; ++i)
				{
					int otherIndex = data.blobs[i].CheckOverlap(otherEntry.data.blobs, thisEntryMatrix, otherEntryMatrix);
					if(otherIndex != -1)
					{
						return i;
					}
				}
			}

			return -1;
		}

		/// <summary>
		/// Example with sections A, B and C: A sits at identity, B at A's end matrix, and C at A's
		/// end times B's end. Every pair with i &lt; j is tested, neighbours included. Returns true
		/// and logs the pair names when any overlap is found.
		/// </summary>
		public static bool CheckSpatialOverlap(List<LevelSectionDatabaseEntry> sections)
		{
			Matrix4x4 currentSectionMatrix = Matrix4x4.identity;
			List<Matrix4x4> globalSpaceMatrices = new List<Matrix4x4>();
			for(int i = 0; i < sections.Count; ++i)
			{
				globalSpaceMatrices.Add(currentSectionMatrix);
				currentSectionMatrix *= sections[i].data.EndNodeTransformMatrix;
			}
			globalSpaceMatrices.Add(currentSectionMatrix);

			string overlaps = string.Empty;
			string debugPositions = string.Empty;
			bool isValid = true;
			for(int i = 0; i < sections.Count; ++i)
			{
				debugPositions += sections[i].name + "  " + globalSpaceMatrices[i].MultiplyPoint3x4(sections[i].data.superBlob.position) + "\n" + globalSpaceMatrices[i] + "\n------------------------------\n";
				for(int j = i+1; j < sections.Count; ++j)
				{
					if(sections[i].CheckSpatialOverlap(sections[j], globalSpaceMatrices[i], globalSpaceMatrices[j]) != -1)
					{
						overlaps += sections[i].name + " >-< " + sections[j].name + "\n";
						isValid = false;
					}
				}
			}
			if(isValid)
			{
				UnityEngine.Debug.Log("****************              NO OVERLAP FOUND          \n"+debugPositions + "\n****************************");
				return false;
			}
			else
			{
				UnityEngine.Debug.Log("*************     OVERLAP FOUND          \n" + debugPositions + "\n****************************************\n" + overlaps);
				return true;
			}
		}
	}
}
