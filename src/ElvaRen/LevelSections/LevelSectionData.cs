/*
 * Holds serializable data for one level section entry: designer tuning values, spatial blobs for
 * overlap tests, the end node transform and connection categories with blacklists.
 * CheckConnectionAllowed decides whether one section may directly follow another.
 * LevelSectionEditorData keeps editor-only design passes and save info.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ElvaRen.Framework;

namespace ElvaRen.LevelSections
{
	/// <summary>
	/// Stores a Matrix4x4 as four Vector4 columns in a form Unity can serialize. ToMatrix4X4
	/// rebuilds the matrix column by column in the same order.
	/// </summary>
	[Serializable]
	public class MatrixSerializer
	{
		[SerializeField]
		private Vector4[] Columns = new Vector4[4];

		public Matrix4x4 ToMatrix4X4()
		{
			var m = new Matrix4x4();
			m.SetColumn(0, Columns[0]);
			m.SetColumn(1, Columns[1]);
			m.SetColumn(2, Columns[2]);
			m.SetColumn(3, Columns[3]);
			return m;
		}

		public void FromMatrix4X4(Matrix4x4 m)
		{
			Columns[0] = m.GetColumn(0);
			Columns[1] = m.GetColumn(1);
			Columns[2] = m.GetColumn(2);
			Columns[3] = m.GetColumn(3);
		}

	}
	[Serializable]
	public class LevelSectionData
	{
		public string sectionCategory;
        public bool isUnique = false;

        [Flags]
        public enum ConnectionType
        {
			StraightAndFlat=0,
			Chasm =1
        };

		public int gameplayDuration = 1;

		public float gameplayIntensity = 100f;

		public float probability = 100f;
		
		public SpatialBlob superBlob;
		public List<SpatialBlob> blobs = new List<SpatialBlob>();

		private Matrix4x4 cachedEndNodeMatrix;
		private bool isMatrixCached = false;
		public Matrix4x4 EndNodeTransformMatrix
		{
			get
			{
				// The getter converts the serializer once and then returns the cached matrix.
				if(isMatrixCached)
					return cachedEndNodeMatrix;
				cachedEndNodeMatrix = EndNodeMatricMatrixSerializer.ToMatrix4X4();
				isMatrixCached = true;
				return cachedEndNodeMatrix;
			}

			set
			{
				EndNodeMatricMatrixSerializer.FromMatrix4X4(value);
			}
		}
		public MatrixSerializer EndNodeMatricMatrixSerializer;

		/// <summary>
		/// Fresh data defaults to tiers 9 to 15.
		/// </summary>
		public List<int> allowedTiers = new List<int>(){9,10,11,12,13,14,15};

		public List<ConnectionCategory> startCategories;
		public List<ConnectionCategory> endCategories;
		public List<ConnectionCategory> startBlacklist;
		public List<ConnectionCategory> endBlacklist;

		/// <summary>
		/// Example: if the first section's endBlacklist holds category X and the second's
		/// startCategories contains X, the result is false. The reverse direction is checked as
		/// well. All four lists must be non-null on both entries.
		/// </summary>
		public static bool CheckConnectionAllowed( LevelSectionDatabaseEntry firstSection, LevelSectionDatabaseEntry secondSection)
		{
			for (int i = 0; i < firstSection.data.endBlacklist.Count; ++i )
			{
				if(secondSection.data.startCategories.Contains(firstSection.data.endBlacklist[i]))
				{
					return false;
				}
			}

			for (int i = 0; i < secondSection.data.startBlacklist.Count; ++i )
			{
				if(firstSection.data.endCategories.Contains(secondSection.data.startBlacklist[i]))
				{
					return false;
				}
			}
			return true;
		}
	}
	[Serializable]
	public class LevelSectionEditorData
	{
		/// <summary>
		/// New editor data starts with a single FirstDraft pass.
		/// </summary>
		public List<LevelSectionDesignPass> passes = new List<LevelSectionDesignPass>() {new LevelSectionDesignPass(DesignPassType.FirstDraft)};

		public string savedBy;
		
		public string _lastTimeSaved;

		/// <summary>
		/// Uses the same culture-dependent string round trip as LevelSection.lastTimeSaved. An
		/// empty string reads as DateTime.MinValue.
		/// </summary>
		public DateTime lastTimeSaved{
			get{
				if(string.IsNullOrEmpty(_lastTimeSaved))
				{
					return DateTime.MinValue;
				}
				return DateTime.Parse(_lastTimeSaved);
			}

			set
			{	
				_lastTimeSaved = value.ToString();
			}
		}
	}
}
