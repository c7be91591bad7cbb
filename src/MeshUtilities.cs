using UnityEngine;

/// <summary>
/// Editor helpers for baking skinned meshes into static ones.
/// </summary>
public static class MeshUtilities
{
	public static SkinnedMeshRenderer[] GetChildSkinnedMeshRenderers(Transform root)
	{
		return root.GetComponentsInChildren<SkinnedMeshRenderer>(true);
	}

	public static MeshFilter[] GetChildMeshFilters(Transform root)
	{
		return root.GetComponentsInChildren<MeshFilter>(true);
	}

	/// <summary>
	/// Makes a static copy of each skinned renderer next to it, named after it plus "(Baked)", with
	/// its pose baked into a mesh that the copy renders and collides with. The sources are left as
	/// they are.
	/// </summary>
	public static MeshFilter[] InstantiateAllSkinnedMeshRenderersAsMeshFilters(SkinnedMeshRenderer[] skins)
	{
		MeshFilter[] filters = new MeshFilter[skins.Length];
		for (int i = 0; i < skins.Length; i++)
		{
			GameObject baked = new GameObject(skins[i].name + "(Baked)");
			baked.transform.parent = skins[i].transform.parent;
			baked.transform.localPosition = skins[i].transform.localPosition;
			baked.transform.localRotation = skins[i].transform.localRotation;
			baked.transform.localScale = skins[i].transform.localScale;
			filters[i] = baked.AddComponent<MeshFilter>();
			filters[i].sharedMesh = MeshTools.BakeSkinnedMesh(skins[i]);
			MeshRenderer renderer = baked.AddComponent<MeshRenderer>();
			renderer.sharedMaterials = skins[i].sharedMaterials;
			renderer.castShadows = skins[i].castShadows;
			renderer.receiveShadows = skins[i].receiveShadows;
			baked.AddComponent<MeshCollider>().sharedMesh = filters[i].sharedMesh;
		}
		return filters;
	}

	/// <summary>
	/// Replaces mesh with the renderer's mesh baked in the pose its bones hold now, optionally with
	/// all its submeshes merged into one.
	/// </summary>
	public static void SkinnedMeshRendererToMesh(SkinnedMeshRenderer skin, ref Mesh mesh, bool mergeSubmeshes)
	{
		mesh = MeshTools.BakeSkinnedMesh(skin);
		if (mergeSubmeshes)
		{
			int[] triangles = mesh.triangles;
			mesh.subMeshCount = 1;
			mesh.SetTriangles(triangles, 0);
		}
	}

	/// <summary>
	/// One mesh per submesh, each sharing the whole vertex list but holding only its own triangles,
	/// placed where the transform sits in its parent.
	/// </summary>
	public static SubMesh[] SplitIntoSubmeshes(Transform transform, Mesh mesh)
	{
		SubMesh[] parts = new SubMesh[mesh.subMeshCount];
		for (int i = 0; i < parts.Length; i++)
		{
			Mesh part = new Mesh();
			part.name = mesh.name + "_" + i;
			part.vertices = mesh.vertices;
			part.normals = mesh.normals;
			part.uv = mesh.uv;
			part.triangles = mesh.GetTriangles(i);
			part.RecalculateBounds();
			parts[i] = new SubMesh();
			parts[i].mesh = part;
			parts[i].localPosition = transform.localPosition;
		}
		return parts;
	}
}
