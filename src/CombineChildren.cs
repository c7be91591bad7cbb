using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Combines the meshes of a set of filters into one mesh on a target object, in the target's space.
/// </summary>
public static class CombineChildren
{
	/// <summary>
	/// Gives target a MeshFilter and a MeshRenderer holding the combined mesh and the sources' materials; a mesh
	/// meant for a collider is merged into one sub-mesh.
	/// </summary>
	public static void Combine(MeshFilter[] filters, Transform target, bool mergeSubMeshes, bool forCollider)
	{
		CombineInstance[] combine = new CombineInstance[filters.Length];
		List<Material> materials = new List<Material>();
		Matrix4x4 toTarget = target.localToWorldMatrix.inverse;
		for (int i = 0; i < filters.Length; i++)
		{
			combine[i].mesh = filters[i].sharedMesh;
			combine[i].transform = toTarget * filters[i].transform.localToWorldMatrix;
			Renderer source = filters[i].GetComponent<Renderer>();
			if (source != null)
			{
				materials.AddRange(source.sharedMaterials);
			}
		}
		Mesh mesh = new Mesh();
		mesh.name = target.name;
		mesh.CombineMeshes(combine, mergeSubMeshes || forCollider, true);
		target.gameObject.AddComponent<MeshFilter>().sharedMesh = mesh;
		target.gameObject.AddComponent<MeshRenderer>().sharedMaterials = materials.ToArray();
	}
}
