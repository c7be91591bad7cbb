/*
 * Merges this object's GeometryChunk children into fewer combined meshes as a pre-build step.
 * OnPreBuildOptimize places each chunk on Path, sorts the chunks with CompareByPathPosition, and
 * groups neighbours in that order by vertex count. CreatePack combines each group under a new
 * GeometryChunkPack child, then destroys the source chunks.
 */
using Assets.Code.Tentacles2Touch.Core;
using System.Collections.Generic;
using UnityEngine;

public class ChunkGeometryAlongPath : MonoBehaviour, IPreBuildOptimizable
{
    public CurveNodePath Path;

    public int MaxVertsPerChunkpack = 25000;

    /// <summary>
    /// Orders the child chunks by their place along the path and combines runs of them, up to
    /// MaxVertsPerChunkpack vertices each, into chunk packs that replace them.
    /// </summary>
    public void OnPreBuildOptimize()
    {
        GeometryChunk[] chunks = GetComponentsInChildren<GeometryChunk>(true);
        foreach (GeometryChunk chunk in chunks)
        {
            // Every chunk's position has to be set before sorting, because the comparer reads only
            // pathPosition.
            chunk.pathPosition = Path.GetClosestPathPosition(chunk.transform.position);
        }
        System.Array.Sort(chunks, new CompareByPathPosition());

        List<GeometryChunk> pack = new List<GeometryChunk>();
        int packVerts = 0;
        foreach (GeometryChunk chunk in chunks)
        {
            int verts = chunk.MeshFilter.sharedMesh.vertexCount;
            // A pack is closed only if it already holds a chunk, so a chunk over the limit still
            // gets a pack of its own. With the default 25000, chunks of 20000 and 8000 vertices
            // end up in two packs.
            if (pack.Count > 0 && packVerts + verts > MaxVertsPerChunkpack)
            {
                CreatePack(pack);
                pack.Clear();
                packVerts = 0;
            }
            pack.Add(chunk);
            packVerts += verts;
        }
        if (pack.Count > 0)
        {
            CreatePack(pack);
        }
    }

    private void CreatePack(List<GeometryChunk> chunks)
    {
        GameObject pack = new GameObject("GeometryChunkPack", typeof(GeometryChunkPack));
        pack.transform.parent = transform;
        pack.transform.localPosition = Vector3.zero;
        pack.transform.localRotation = Quaternion.identity;

        MeshFilter[] filters = new MeshFilter[chunks.Count];
        for (int i = 0; i < filters.Length; i++)
        {
            filters[i] = chunks[i].MeshFilter;
        }
        CombineChildren.Combine(filters, pack.transform, false, false);
        foreach (GeometryChunk chunk in chunks)
        {
            // The sources go only after Combine has read their mesh filters.
            DestroyImmediate(chunk.gameObject);
        }
    }
}
