// Stand-in for UnityEngine.Mesh: keeps the geometry arrays set on it (nothing is uploaded or drawn, no bounds kept);
// CombineMeshes appends the given meshes' vertices and triangles.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Mesh : Object
	{
		int[][] submeshes = { new int[0] };

		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector4[] tangents { get; set; } = new Vector4[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector2[] uv2 { get; set; } = new Vector2[0];
		/// <summary>
		/// Kept apart here from colors32; in Unity both read and write the mesh's single color
		/// channel, so setting either changes the other.
		/// </summary>
		public Color[] colors { get; set; } = new Color[0];
		public Color32[] colors32 { get; set; } = new Color32[0];
		public BoneWeight[] boneWeights { get; set; } = new BoneWeight[0];
		public Matrix4x4[] bindposes { get; set; } = new Matrix4x4[0];
		public int vertexCount { get { return vertices.Length; } }

		public int subMeshCount
		{
			get { return submeshes.Length; }
			set { System.Array.Resize(ref submeshes, value); }
		}

		public int[] triangles
		{
			get { return GetTriangles(0); }
			set { submeshes = new[] { value }; }
		}

		public int[] GetTriangles(int submesh) { return submeshes[submesh] ?? new int[0]; }
		public void SetTriangles(int[] triangles, int submesh) { submeshes[submesh] = triangles; }
		public void Optimize() { }
		public void RecalculateBounds() { }

		/// <summary>
		/// mergeSubMeshes is ignored, and the result is always one submesh holding only vertices
		/// and triangles, whereas Unity also combines normals, UVs and colors.
		/// </summary>
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			var verts = new List<Vector3>();
			var tris = new List<int>();
			foreach (CombineInstance c in combine)
			{
				// A blank placeholder's renderer holds no mesh, so it adds nothing.
				if (c.mesh == null)
					continue;
				foreach (int i in c.mesh.triangles)
					tris.Add(i + verts.Count);
				foreach (Vector3 v in c.mesh.vertices)
					verts.Add(useMatrices ? c.transform.MultiplyPoint3x4(v) : v);
			}
			vertices = verts.ToArray();
			triangles = tris.ToArray();
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public struct BoneWeight
	{
		public int boneIndex0 { get; set; }
		public int boneIndex1 { get; set; }
		public int boneIndex2 { get; set; }
		public int boneIndex3 { get; set; }
		public float weight0 { get; set; }
		public float weight1 { get; set; }
		public float weight2 { get; set; }
		public float weight3 { get; set; }
	}
}
