/*
 * Static helpers that rebuild Unity meshes by reading their attribute arrays, building new lists
 * and writing the results back. Most methods use an int table that maps each old vertex index to a
 * new index, where -1 means not placed yet. Visiting triangles fills that table, so only vertices
 * that kept triangles reference get copied, and triangle indices are rewritten through it.
 * Optimize welds near-identical vertices and runs at the end of OptimizedCollisionMesh and
 * CullMesh. Combine merges filters into the first filter's shared mesh in size-limited batches,
 * and DivideIntoSectors merges meshes and splits them into grid cells through CreateSector. An
 * attribute counts as present only when its array is as long as the vertex array.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshTools
{
    /// <summary>
    /// Each member is a separate bit, so members OR together; DivideIntoSectors collects which
    /// attributes any input mesh had, and CreateSector reads the result to choose which arrays to
    /// assign.
    /// </summary>
    [System.FlagsAttribute]
    public enum MeshFlags
    {
        HasNormals = 1 << 0,
        HasTangents = 1 << 1,
        HasUV0 = 1 << 2,
        HasUV1 = 1 << 3,
        HasUV2 = 1 << 4,
        HasColors = 1 << 5,
    }

    //===============================================================================
    // Flags

    private static bool MeshHas(MeshFlags meshFlags, MeshFlags flag)
    {
        // True when any bit of flag is set, which for these single-bit flags means membership; for
        // example HasNormals|HasUV0 is 5, and 5 & HasUV0 (4) gives 4, so true.
        return (meshFlags & flag) != 0;
    }

    //===============================================================================
    // Mesh2

    public static void RemoveUnusedVertexData(Mesh mesh, MeshRenderer renderer)
    {
        Debug.Log("Not implemented yet!");
    }

    //===============================================================================
    // Collision

    public static Mesh OptimizedCollisionMesh(Mesh[] meshes, float clipDist, bool keepUV1)
    {
        // Merges all meshes into one collision mesh that keeps only triangles whose centroid lies
        // within clipDist of the z = 0 plane, optionally keeps uv2, and then welds it through
        // Optimize; the total vertex count sizes one remap table that covers every mesh end to
        // end.
        int totalVertexCount = 0;
        for (int m = 0; m < meshes.Length; m++)
        {
            Mesh mesh = meshes[m];
            totalVertexCount += mesh.vertexCount;
        }

        // Indexed by vi plus the mesh-local index, where vi is the running offset of the current
        // mesh, so meshes never overwrite each other's slots.
        int[] vertexArray = new int[totalVertexCount];
        List<Vector3> newVertices = new List<Vector3>(totalVertexCount);
        List<Vector2> newUVs = new List<Vector2>(totalVertexCount);
        List<int> validTriangles = new List<int>();

        int vi = 0;
        for (int m = 0; m < meshes.Length; m++)
        {
            Mesh mesh = meshes[m];
            Vector3[] vertices = mesh.vertices;
            // uv2 can be shorter than the vertex array, for example empty when the mesh has none,
            // which is why the append below falls back to zero for indices past its end.
            Vector2[] uvs = mesh.uv2;
            int[] triangles = mesh.triangles;

            for (int i = 0; i < mesh.vertexCount; i++)
            {
                // Only this mesh's slice of the table is reset, just before its triangles are
                // read.
                vertexArray[i + vi] = -1;
            }

            for (int mi = 0; mi < triangles.Length; mi += 3)
            {
                int i0 = triangles[mi + 0];
                int i1 = triangles[mi + 1];
                int i2 = triangles[mi + 2];
                // The centroid is in the mesh's own space; with corner z values of 0.2, 0.4 and
                // 0.6 the center z is 0.4, so the triangle is kept for clipDist 0.5 and dropped
                // for 0.3.
                Vector3 triCenter = (vertices[i0] + vertices[i1] + vertices[i2]) / 3f;

                // A triangle is kept or dropped whole, so triangles that cross the clip distance
                // are never cut.
                if(Mathf.Abs(triCenter.z) <= clipDist)
                {
                    for(int i = 0; i < 3; i++)
                    {
                        int triIndex = triangles[mi + i];
                        int vertexIndex = vertexArray[triIndex + vi];
                        // The first reference appends the vertex and records its new index, and
                        // later references reuse it, so vertices used only by dropped triangles
                        // are never copied.
                        if(vertexIndex < 0)
                        {
                            vertexIndex = newVertices.Count;
                            newVertices.Add(vertices[triIndex]);
                            newUVs.Add(triIndex < uvs.Length ? uvs[triIndex] : Vector2.zero);
                            vertexArray[triIndex + vi] = vertexIndex;
                        }
                        validTriangles.Add(vertexIndex);
                    }
                }
            }
            // Moves the offset past this mesh so the next mesh's local indices land in their own
            // slice.
            vi += mesh.vertexCount;
        }

        Mesh newMesh = new Mesh();
        newMesh.vertices = newVertices.ToArray();
        if(keepUV1)
        {
            // newUVs is filled in every case; keepUV1 only decides whether it is assigned.
            newMesh.uv2 = newUVs.ToArray();
        }
        // Vertices are assigned first because Unity rejects triangle indices that are not below
        // the current vertex count; the result has a single submesh.
        newMesh.triangles = validTriangles.ToArray();
        // The result has no normals, tangents, uv or colors, so welding here compares only
        // position (within 0.01) and, when kept, uv2.
        Optimize(newMesh, 0.01f, 10f);

        return newMesh;
    }

    //Merge vertices and triangles so that mesh is optimized to have as few vertices as possible
    public static void Optimize(Mesh mesh, float weldDist, float weldAngle)
    {
        // Squared once so each distance test can compare against SqrMagnitude without a square
        // root; 0.01 becomes 0.0001.
        weldDist *= weldDist;
        // For unit-length normals a dot product of at least this cosine means an angle of at most
        // weldAngle; 10 degrees gives about 0.985.
        float weldAngleCos = Mathf.Cos(weldAngle * Mathf.Deg2Rad);

        int oldVertexCount = mesh.vertexCount;
        int[] vertexArray = new int[oldVertexCount];
        Dictionary<int, List<int>> positionTable = new Dictionary<int, List<int>>();

        Vector3[] vertices = mesh.vertices;
        Vector3[] normals = mesh.normals;
        Vector4[] tangents = mesh.tangents;
        Color[] colors = mesh.colors;
        Vector2[] uv0 = mesh.uv;
        Vector2[] uv1 = mesh.uv2;

        List<Vector3> newVertices = new List<Vector3>(vertices.Length);
        List<Vector3> newNormals = new List<Vector3>(vertices.Length);
        List<Vector4> newTangents = new List<Vector4>(vertices.Length);
        List<Color> newColors = new List<Color>(vertices.Length);
        List<Vector2> newUV0 = new List<Vector2>(vertices.Length);
        List<Vector2> newUV1 = new List<Vector2>(vertices.Length);

        // An attribute is copied and compared only when its array covers every vertex; a partial
        // or empty array is left out of both.
        bool hasNormals = normals.Length == vertices.Length;
        bool hasTangents = tangents.Length == vertices.Length;
        bool hasUV0 = uv0.Length == vertices.Length;
        bool hasUV1 = uv1.Length == vertices.Length;
        bool hasColors = colors.Length == vertices.Length;

        for(int i = 0; i < oldVertexCount; i++)
        {
            vertexArray[i] = -1; //-1 means "no newVertex"
            // Vertices are grouped into buckets by position rounded to 1/1024 units and XORed; for
            // example (0.5, 0, 0) hashes to 512 ^ 0 ^ 0 = 512. Only vertices in the same bucket
            // are compared later, so two vertices within weldDist that round to different values
            // are never welded, and unrelated positions that collide are separated by the distance
            // test.
            int hash = Mathf.RoundToInt(vertices[i].x * 1024) ^ Mathf.RoundToInt(vertices[i].y * 1024) ^ Mathf.RoundToInt(vertices[i].z * 1024); //RoundToInt because hash is casted to int anyway
            if(positionTable.ContainsKey(hash))
            {
                positionTable[hash].Add(i);
            }
            else
            {
                List<int> newList = new List<int>();
                newList.Add(i);
                positionTable.Add(hash, newList);
            }
        }

        for (int i0 = 0; i0 < oldVertexCount; i0++)
        {
            // This vertex was already welded onto an earlier one.
            if(vertexArray[i0] >= 0)
            {
                continue;
            }

            // i0 becomes a kept vertex, and its attributes stand for every vertex later welded
            // onto it.
            vertexArray[i0] = newVertices.Count;
            newVertices.Add(vertices[i0]);
            if(hasNormals)
            {
                newNormals.Add(normals[i0]);
            }
            if(hasTangents)
            {
                newTangents.Add(tangents[i0]);
            }
            if(hasUV0)
            {
                newUV0.Add(uv0[i0]);
            }
            if(hasUV1)
            {
                newUV1.Add(uv1[i0]);
            }
            if(hasColors)
            {
                newColors.Add(colors[i0]);
            }

            //find all verts in the same location
            int key = Mathf.RoundToInt(vertices[i0].x * 1024) ^ Mathf.RoundToInt(vertices[i0].y * 1024) ^ Mathf.RoundToInt(vertices[i0].z * 1024);
            // The bucket always exists because the first pass stored every vertex under the same
            // formula; it also holds i0 itself, which the next check skips because its entry was
            // just set.
            List<int> sharedPos = positionTable[key];
            for(int i = 0; i < sharedPos.Count; i++) 
            {
                int i1 = sharedPos[i];
                if(vertexArray[i1] >= 0)
                {
                    continue;
                }
                // Each failed test leaves i1 unassigned, so it later becomes a kept vertex of its
                // own.
                if(Vector3.SqrMagnitude(vertices[i0] - vertices[i1]) > weldDist)
                {
                    continue;
                }
                if(hasNormals && Vector3.Dot(normals[i0], normals[i1]) < weldAngleCos)
                {
                    continue;
                }
                if(hasTangents && Vector4.Dot(tangents[i0], tangents[i1]) < weldAngleCos)
                {
                    continue;
                }
                // UVs must lie within 0.1 of each other, since 0.01 is a squared distance.
                if(hasUV0 && Vector2.SqrMagnitude(uv0[i0] - uv0[i1]) > 0.01f)
                {
                    continue;
                }
                if(hasUV1 && Vector2.SqrMagnitude(uv1[i0] - uv1[i1]) > 0.01f)
                {
                    continue;
                }
                // Colors must match exactly, with no tolerance.
                if(hasColors && colors[i0] != colors[i1])
                {
                    continue;
                }
                // i1 takes i0's new index, and its own attributes are dropped.
                vertexArray[i1] = vertexArray[i0];
            }
        }

        // The old triangles are kept and cleared before the smaller vertex array is assigned, and
        // are rewritten afterwards. The remapped indices all fall below the new vertex count.
        int[][] oldTriangles = new int[mesh.subMeshCount][];
        for(int j = 0; j < oldTriangles.Length; j++)
        {
            oldTriangles[j] = mesh.GetTriangles(j);
            mesh.SetTriangles(new int[0], j);
        }
        mesh.vertices = newVertices.ToArray();
        if(hasNormals)
        {
            mesh.normals = newNormals.ToArray();
        }
        if(hasTangents)
        {
            mesh.tangents = newTangents.ToArray();
        }
        if(hasUV0)
        {
            mesh.uv = newUV0.ToArray();
        }
        if(hasUV1)
        {
            mesh.uv2 = newUV1.ToArray();
        }
        if(hasColors)
        {
            mesh.colors = newColors.ToArray();
        }

        // Every old vertex got an index in the loop above, so each old triangle index maps to a
        // valid index below the new vertex count.
        int subMeshCount = mesh.subMeshCount;
        for(int j = 0; j < subMeshCount; j++)
        {
            int[] triangles = oldTriangles[j];
            for(int i = 0; i < triangles.Length; i++)
            {
                triangles[i] = vertexArray[triangles[i]];
            }
            mesh.SetTriangles(triangles, j);
        }

        // Unity's Mesh.Optimize reorders the buffers for rendering.
        mesh.Optimize();
    }

    //-------------------------------------------------------------------------------
    // Combine

    private static void Combine(List<MeshFilter> meshes, bool destroyOld, bool syncCollision)
    {
        // Merges the batch into meshes[0].sharedMesh. With fewer than two filters, including an
        // empty batch, nothing changes, so a lone filter keeps its own mesh.
        if(meshes.Count < 2)
        {
            return;
        }

        //Count vertexCount, and find out which arrays to use
        int newVertexCount = 0;
        // currentVertex is the write position in the merged arrays, and currentIdx is the offset
        // added to the indices of the mesh being copied.
        int currentVertex = 0;
        int currentIdx = 0;
        bool hasNormals = false;
        bool hasTangents = false;
        bool hasUV0 = false;
        bool hasUV1 = false;
        bool hasColors = false;
        for(int i = 0; i < meshes.Count; i++)
        {
            Mesh thisMesh = meshes[i].sharedMesh;
            int thisVertexCount = thisMesh.vertexCount;
            newVertexCount += thisVertexCount;
            // Only the first mesh decides which attributes the merged mesh has; later meshes that
            // lack one get zero-filled data, and attributes the first mesh lacks are not kept.
            if(i == 0)
            {
                hasNormals = thisMesh.normals.Length == thisVertexCount;
                hasTangents = thisMesh.tangents.Length == thisVertexCount;
                hasUV0 = thisMesh.uv.Length == thisVertexCount;
                hasUV1 = thisMesh.uv2.Length == thisVertexCount;
                hasColors = thisMesh.colors.Length == thisVertexCount;
            }
        }
        // All six arrays are allocated, but only those for attributes the first mesh had are
        // assigned at the end.
        Vector3[] newVertices = new Vector3[newVertexCount];
        Vector3[] newNormals = new Vector3[newVertexCount];
        Vector4[] newTangents = new Vector4[newVertexCount];
        Vector2[] newUV0 = new Vector2[newVertexCount];
        Vector2[] newUV1 = new Vector2[newVertexCount];
        Color[] newColors = new Color[newVertexCount];
        List<List<int>> combinedTriangles = new List<List<int>>();

        for(int mi = 0; mi < meshes.Count; mi++)
        {
            Vector3[] vertices = meshes[mi].sharedMesh.vertices;
            Vector3[] normals = meshes[mi].sharedMesh.normals;
            Vector4[] tangents = meshes[mi].sharedMesh.tangents;
            Vector2[] uv0 = meshes[mi].sharedMesh.uv;
            Vector2[] uv1 = meshes[mi].sharedMesh.uv2;
            Color[] colors = meshes[mi].sharedMesh.colors;

            // A zero array of the right length stands in for a missing attribute, so the copy loop
            // can index it like real data.
            if(normals.Length != vertices.Length && hasNormals)
            {
                normals = new Vector3[vertices.Length];
            }
            if(tangents.Length != vertices.Length && hasTangents)
            {
                tangents = new Vector4[vertices.Length];
            }
            if(uv0.Length != vertices.Length && hasUV0)
            {
                uv0 = new Vector2[vertices.Length];
            }
            if(uv1.Length != vertices.Length && hasUV1)
            {
                uv1 = new Vector2[vertices.Length];
            }
            if(colors.Length != vertices.Length && hasColors)
            {
                colors = new Color[vertices.Length];
            }
            // Records where this mesh's vertices start, so its triangle indices can be offset by
            // that amount.
            currentIdx = currentVertex;

            //add vertices and normals
            for(int c = 0; c < vertices.Length; c++)
            {
                newVertices[currentVertex] = vertices[c];
                if(hasNormals)
                {
                    newNormals[currentVertex] = normals[c];
                }
                if(hasTangents)
                {
                    newTangents[currentVertex] = tangents[c];
                }
                if(hasUV0)
                {
                    newUV0[currentVertex] = uv0[c];
                }
                if(hasUV1)
                {
                    newUV1[currentVertex] = uv1[c];
                }
                if(hasColors)
                {
                    newColors[currentVertex] = colors[c];
                }
                currentVertex++;
            }

            //add triangles
            for(int j = 0; j < meshes[mi].sharedMesh.subMeshCount; j++)
            {
                // Adds merged submesh lists as needed; each time a later mesh brings a submesh
                // index not seen before, the first renderer takes that mesh's material array, so
                // the merged renderer ends up with the materials of the last mesh that added
                // submeshes.
                while(j >= combinedTriangles.Count)
                {
                    combinedTriangles.Add(new List<int>());
                    if(mi != 0)
                    {
                        meshes[0].GetComponent<Renderer>().sharedMaterials = meshes[mi].GetComponent<Renderer>().sharedMaterials;
                    }
                }
                int[] triangles = meshes[mi].sharedMesh.GetTriangles(j);
                for(int i = 0; i < triangles.Length; i++) 
                {
                    // Submesh j of every mesh goes into merged submesh j; if the first mesh has 24
                    // vertices, index 3 of the second mesh becomes 27.
                    combinedTriangles[j].Add(triangles[i] + currentIdx);
                }
            }
        }

        // The first filter's shared mesh is changed in place, so every user of that mesh asset
        // sees the merged geometry; its old triangle indices stay valid because the vertex count
        // only grows.
        meshes[0].sharedMesh.vertices = newVertices;
        if(hasNormals)
        {
            meshes[0].sharedMesh.normals = newNormals;
        }
        if(hasTangents)
        {
            meshes[0].sharedMesh.tangents = newTangents;
        }
        if(hasUV0)
        {
            meshes[0].sharedMesh.uv = newUV0;
        }
        if(hasUV1)
        {
            meshes[0].sharedMesh.uv2 = newUV1;
        }
        if(hasColors)
        {
            meshes[0].sharedMesh.colors = newColors;
        }
        meshes[0].sharedMesh.subMeshCount = combinedTriangles.Count;
        for(int i = 0; i < combinedTriangles.Count; i++) 
        {
            meshes[0].sharedMesh.SetTriangles(combinedTriangles[i].ToArray(), i);
        }
        // Bounds are recomputed because the mesh now covers every merged mesh.
        meshes[0].sharedMesh.RecalculateBounds();

        if(destroyOld)
        {
            for(int i = 1; i < meshes.Count; i++)
            {
                // Removes the GameObjects of every filter except the first, whose mesh now holds
                // their geometry.
                MonoBehaviour.DestroyImmediate(meshes[i].gameObject);
            }
        }
    }

    public static void Combine(MeshFilter[] meshFilters, bool destroyOld, bool syncCollision)
    {
        // Greedy batching keeps each merged mesh at or below 65000 vertices, within the 65535
        // limit of 16-bit indices. With counts 40000, 30000 and 20000, adding 30000 would exceed
        // the limit, so [40000] is flushed alone and left as is, and [30000, 20000] is merged at
        // the end.
        List<MeshFilter> currentBatch = new List<MeshFilter>();
        int currentBatchVertCount = 0;
        for(int i = 0; i < meshFilters.Length; i++)
        {
            //combine meshes in batches of 65000 verts
            if(currentBatchVertCount + meshFilters[i].sharedMesh.vertexCount > 65000)
            {
                Combine(currentBatch, destroyOld, syncCollision);
                currentBatch.Clear();
                currentBatchVertCount = 0;
            }

            currentBatch.Add(meshFilters[i]);
            currentBatchVertCount += meshFilters[i].sharedMesh.vertexCount;
        }

        // Flushes the last batch, which can hold one filter or be empty.
        Combine(currentBatch, destroyOld, syncCollision);
        currentBatch.Clear();
    }

    //===============================================================================
    // Cull

    public static void CullMesh(Mesh mesh, float cullAngle, float cullStart, Matrix4x4 matrix)
    {
        // Removes triangles that lie past cullStart along z after matrix is applied and face
        // forward within cullAngle, keeps only the vertices that surviving triangles use, and
        // welds the result.
        Vector3[] vertices = mesh.vertices;
        Vector3[] normals = mesh.normals;
        Vector4[] tangents = mesh.tangents;
        Vector2[] uv0 = mesh.uv;
        Vector2[] uv1 = mesh.uv2;
        Color[] colors = mesh.colors;
        int[] vertexArray = new int[vertices.Length];
        for(int i = 0; i < vertexArray.Length; i++)
        {
            vertexArray[i] = -1; //-1 means "no vertex"
        }
        List<List<int>> newTriangles = new List<List<int>>();
        Vector3 forward = Vector3.forward;
        // A triangle is removed when the dot of Vector3.forward with its normal exceeds this
        // cosine; for a unit normal, 60 degrees gives 0.5, which removes normals within 60 degrees
        // of +Z.
        float cullCos = Mathf.Cos(cullAngle * Mathf.Deg2Rad);
        // One counter and one remap table serve all submeshes, so a vertex shared by several
        // submeshes gets a single new slot.
        int currentIdx = 0;

        for (int j = 0; j < mesh.subMeshCount; j++)
        {
            int[] triangles = mesh.GetTriangles(j);
            newTriangles.Add(new List<int>(triangles.Length));
            for(int i = 0; i < triangles.Length; i += 3)
            {
                Vector3 v0 = vertices[triangles[i]];
                Vector3 v1 = vertices[triangles[i + 1]];
                Vector3 v2 = vertices[triangles[i + 2]];
                Vector3 center = (v0 + v1 + v2) / 3f;

                bool removeTri = false;
                // The depth test uses the transformed center, while the normal below comes from
                // the untransformed vertices and is compared with the fixed +Z axis.
                Vector3 realCenter = matrix.MultiplyPoint(center);
                if(realCenter.z > cullStart)
                {
                    Vector3 normal = MathUtils.TriangleNormal(v0, v1, v2);
                    if(Vector3.Dot(forward, normal) > cullCos)
                    {
                        removeTri = true;
                    }
                }

                if(!removeTri)
                {
                    for(int vi = 0; vi < 3; vi++)
                    {
                        if(vertexArray[triangles[i + vi]] < 0)
                        {
                            // New indices are handed out in order of first use, walking submeshes
                            // and triangles in order.
                            vertexArray[triangles[i + vi]] = currentIdx;
                            currentIdx++;
                        }
                        newTriangles[j].Add(vertexArray[triangles[i + vi]]);
                    }
                }
            }
        }
                
        Vector3[] newVertices = new Vector3[currentIdx];
        Vector3[] newNormals = new Vector3[currentIdx];
        Vector4[] newTangents = new Vector4[currentIdx];
        Vector2[] newUV0 = new Vector2[currentIdx];
        Vector2[] newUV1 = new Vector2[currentIdx];
        Color[] newColors = new Color[currentIdx];
        // Copies each used old vertex's attributes into its new slot.
        for(int i = 0; i < vertices.Length; i++)
        {
            if(vertexArray[i] >= 0) //i = old index, vertexArray[i] = new index
            {
                newVertices[vertexArray[i]] = vertices[i];
                // Arrays for attributes the mesh lacks stay zero and are never assigned.
                if(vertices.Length == normals.Length)
                {
                    newNormals[vertexArray[i]] = normals[i];
                }
                if(vertices.Length == tangents.Length)
                {
                    newTangents[vertexArray[i]] = tangents[i];
                }
                if(vertices.Length == uv0.Length)
                {
                    newUV0[vertexArray[i]] = uv0[i];
                }
                if(vertices.Length == uv1.Length)
                {
                    newUV1[vertexArray[i]] = uv1[i];
                }
                if(vertices.Length == colors.Length)
                {
                    newColors[vertexArray[i]] = colors[i];
                }
            }
        }

        // Triangles are cleared first so the old indices are never checked against the smaller
        // vertex array.
        for(int i = 0; i < mesh.subMeshCount; i++)
        {
            mesh.SetTriangles(new int[0], i);
        }
        mesh.vertices = newVertices;
        if(vertices.Length == normals.Length)
        {
            mesh.normals = newNormals;
        }
        if(vertices.Length == tangents.Length)
        {
            mesh.tangents = newTangents;
        }
        if(vertices.Length == uv0.Length)
        {
            mesh.uv = newUV0;
        }
        if(vertices.Length == uv1.Length)
        {
            mesh.uv2 = newUV1;
        }
        if(vertices.Length == colors.Length)
        {
            mesh.colors = newColors;
        }
        // newTriangles holds exactly one list per submesh, since one was added for each submesh
        // index.
        for(int i = 0; i < mesh.subMeshCount; i++)
        {
            mesh.SetTriangles(newTriangles[i].ToArray(), i);
        }
        // Tighter settings than the collision path: positions within 0.001 and normals within 1
        // degree.
        Optimize(mesh, 0.001f, 1f);
    }

    //===============================================================================
    // Sectorize
    
    private static Mesh CreateSector(List<Vector3> vertices, List<Vector3> normals, List<Vector4> tangents, List<Vector2> uv0, List<Vector2> uv1, List<Color> colors, List<List<int>> triangles, MeshFlags meshFlags, Bounds sector)
    {
        // Builds one mesh from the triangles whose centroid lies in sector, copying only the
        // vertices they use; each input list must be indexable for every vertex, which
        // DivideIntoSectors ensures by padding missing attributes.
        int[] vertexArray = new int[vertices.Count];
        for(int i = 0; i < vertexArray.Length; i++)
        {
            vertexArray[i] = -1; //-1 = no vertex
        }
        List<Vector3> newVertices = new List<Vector3>();
        List<Vector3> newNormals = new List<Vector3>();
        List<Vector4> newTangents = new List<Vector4>();
        List<Vector2> newUV0 = new List<Vector2>();
        List<Vector2> newUV1 = new List<Vector2>();
        List<Color> newColors = new List<Color>();
        List<List<int>> newTriangles = new List<List<int>>();

        //Iterate submeshes
        for(int j = 0; j < triangles.Count; j++)
        {
            List<int> sub = triangles[j];
            //Iterate triangles
            for(int i = 0; i < sub.Count; i += 3)
            {
                Vector3 center = (vertices[sub[i]] + vertices[sub[i + 1]] + vertices[sub[i + 2]]) / 3f;
                // Each triangle is placed by its centroid alone and is never cut at the sector
                // edge.
                if(sector.Contains(center))
                {
                    // Pads the submesh list up to j, so submesh indices match the source and
                    // earlier submeshes with nothing in this sector stay as empty lists.
                    while(newTriangles.Count <= j)
                    {
                        newTriangles.Add(new List<int>());
                    }
                    //Iterate indices of triangle
                    for(int vi = 0; vi < 3; vi++)
                    {
                        int vertIdx = sub[i + vi];
                        if(vertexArray[vertIdx] < 0)
                        {
                            vertexArray[vertIdx] = newVertices.Count;
                            newVertices.Add(vertices[vertIdx]);
                            newNormals.Add(normals[vertIdx]);
                            newTangents.Add(tangents[vertIdx]);
                            newUV0.Add(uv0[vertIdx]);
                            newUV1.Add(uv1[vertIdx]);
                            newColors.Add(colors[vertIdx]);
                        }
                        newTriangles[j].Add(vertexArray[vertIdx]);
                    }
                }
            }
        }
        // Null means no triangle of any submesh fell in this sector.
        if(newVertices.Count == 0)
        {
            return null;
        }

        Mesh sectorMesh = new Mesh();
        sectorMesh.name = "_sector" + sector;
        sectorMesh.vertices = newVertices.ToArray();
        if(MeshHas(meshFlags, MeshFlags.HasNormals))
        {
            sectorMesh.normals = newNormals.ToArray();
        }
        if(MeshHas(meshFlags, MeshFlags.HasTangents))
        {
            sectorMesh.tangents = newTangents.ToArray();
        }
        if(MeshHas(meshFlags, MeshFlags.HasUV0))
        {
            sectorMesh.uv = newUV0.ToArray();
        }
        if(MeshHas(meshFlags, MeshFlags.HasUV1))
        {
            sectorMesh.uv2 = newUV1.ToArray();
        }
        if(MeshHas(meshFlags, MeshFlags.HasColors))
        {
            sectorMesh.colors = newColors.ToArray();
        }
        // The count can be lower than the source's when the last submeshes have nothing in this
        // sector.
        sectorMesh.subMeshCount = newTriangles.Count;
        for(int i = 0; i < sectorMesh.subMeshCount; i++)
        {
            sectorMesh.SetTriangles(newTriangles[i].ToArray(), i);
        }
        sectorMesh.RecalculateBounds();

        return sectorMesh;
    }

    //Create several meshes from the input mesh boiunded in a grid of size sectorSize.
    //Allows you to break up expensive grass/vfx autoMesh meshes into chunks that can be culled
    public static Mesh[] DivideIntoSectors(Mesh[] meshes, Vector3 sectorSize)
    {
        // Merges all meshes into shared lists, measures their combined bounds, divides those
        // bounds into a grid, and returns one mesh per cell that holds any triangles; meshes are
        // sized to the total so no list grows during the merge.
        int totalVertexCount = 0;
        for (int m = 0; m < meshes.Length; m++)
        {
            Mesh mesh = meshes[m];
            totalVertexCount += mesh.vertexCount;
        }

        List<Vector3> newVertices = new List<Vector3>(totalVertexCount);
        List<Vector3> newNormals = new List<Vector3>(totalVertexCount);
        List<Vector4> newTangents = new List<Vector4>(totalVertexCount);
        List<Vector2> newUV0 = new List<Vector2>(totalVertexCount);
        List<Vector2> newUV1 = new List<Vector2>(totalVertexCount);
        List<Color> newColors = new List<Color>(totalVertexCount);
        List<List<int>> combinedTriangles = new List<List<int>>();
        Bounds focusBounds = new Bounds(Vector3.zero, Vector3.zero);
        // A flag is set if any input mesh has that attribute; meshes that lack it add zero data,
        // or white for colors, so every list stays aligned with the vertex list.
        MeshFlags meshFlags = 0;

        for (int m = 0; m < meshes.Length; m++)
        {
            Mesh mesh = meshes[m];

            Vector3[] vertices = mesh.vertices;
            Vector3[] normals = mesh.normals;
            Vector4[] tangents = mesh.tangents;
            Vector2[] uv0 = mesh.uv;
            Vector2[] uv1 = mesh.uv2;
            Color[] colors = mesh.colors;
            // The default Bounds sits at the origin, so without this reset encapsulating the
            // vertices would also stretch the bounds to include the origin.
            if(focusBounds.size.magnitude == 0)
            {
                focusBounds.center = vertices[0];
                focusBounds.size = new Vector3(0.001f, 0.001f, 0.001f); //if size zero, min and max never work
            }
            // Offset for this mesh's indices in the merged lists.
            int currentIdx = newVertices.Count;

            //add vertices and normals
            for(int i = 0; i < vertices.Length; i++)
            {
                focusBounds.Encapsulate(vertices[i]);

                newVertices.Add(vertices[i]);
                if(vertices.Length == normals.Length)
                {
                    meshFlags |= MeshFlags.HasNormals;
                    newNormals.Add(normals[i]);
                }
                else
                {
                    newNormals.Add(Vector3.zero);
                }
                if(vertices.Length == tangents.Length)
                {
                    meshFlags |= MeshFlags.HasTangents;
                    newTangents.Add(tangents[i]);
                }
                else
                {
                    newTangents.Add(Vector4.zero);
                }
                if(vertices.Length == uv0.Length)
                {
                    meshFlags |= MeshFlags.HasUV0;
                    newUV0.Add(uv0[i]);
                }
                else
                {
                    newUV0.Add(Vector2.zero);
                }
                if(vertices.Length == uv1.Length)
                {
                    meshFlags |= MeshFlags.HasUV1;
                    newUV1.Add(uv1[i]);
                }
                else
                {
                    newUV1.Add(Vector2.zero);
                }
                if(vertices.Length == colors.Length)
                {
                    meshFlags |= MeshFlags.HasColors;
                    newColors.Add(colors[i]);
                }
                else
                {
                    newColors.Add(Color.white);
                }
            }

            //add triangles
            for(int j = 0; j < mesh.subMeshCount; j++)
            {
                while(j >= combinedTriangles.Count)
                {
                    combinedTriangles.Add(new List<int>());
                }
                int[] triangles = mesh.GetTriangles(j);
                for(int i = 0; i < triangles.Length; i++) 
                {
                    // Same offset step as in Combine: submesh j of every mesh goes into merged
                    // submesh j.
                    combinedTriangles[j].Add(triangles[i] + currentIdx);
                }
            }
        }

        List<Mesh> sector = new List<Mesh>();
        // Cell counts come from rounding the bounds size over sectorSize, with at least one cell;
        // a 100-unit extent with sectorSize 30 gives round(3.33) = 3 cells, each 33.3 wide, so
        // cells split the bounds evenly rather than matching sectorSize exactly.
        int sectorCountX = Mathf.Max(1, Mathf.RoundToInt(focusBounds.size.x / sectorSize.x));
        int sectorCountY = Mathf.Max(1, Mathf.RoundToInt(focusBounds.size.y / sectorSize.y));
        int sectorCountZ = Mathf.Max(1, Mathf.RoundToInt(focusBounds.size.z / sectorSize.z));
        for(int x = 0; x < sectorCountX; x++)
        {
            for(int y = 0; y < sectorCountY; y++)
            {
                for(int z = 0; z < sectorCountZ; z++)
                {
                    Bounds cellBounds = new Bounds(Vector3.zero, Vector3.zero);
                    // Cell corners are fractions of the bounds; for cell x = 1 of 3 with bounds
                    // from 0 to 100, the cell spans 33.3 to 66.7.
                    cellBounds.min = focusBounds.min + Vector3.Scale(focusBounds.max - focusBounds.min, new Vector3(x / (float)sectorCountX, y / (float)sectorCountY, z / (float)sectorCountZ));
                    cellBounds.max = focusBounds.min + Vector3.Scale(focusBounds.max - focusBounds.min, new Vector3((x + 1) / (float)sectorCountX, (y + 1) / (float)sectorCountY, (z + 1) / (float)sectorCountZ));
                    Mesh cellMesh = CreateSector(newVertices, newNormals, newTangents, newUV0, newUV1, newColors, combinedTriangles, meshFlags, cellBounds);
                    // Unity objects convert to false when null, so empty sectors are skipped.
                    if(cellMesh)
                    {
                        sector.Add(cellMesh);
                    }
                }
            }
        }
        return sector.ToArray();
    }

    //===============================================================================
    // Standard meshes

    public static Mesh CreateQuadFacingBack()
    {
        // Builds a 2 by 2 quad in the XY plane at z = 0, with corners at plus and minus 1 and UVs
        // from 0 to 1.
        Mesh mesh = new Mesh();

        Vector3[] verts = new Vector3[] {
            new Vector3(1, 1),
            new Vector3(1, -1),
            new Vector3(-1, 1),
            new Vector3(-1, -1),
        };

        Vector3[] normals = new Vector3[] {
            new Vector3(0, 1, 0),
            new Vector3(0, 1, 0),
            new Vector3(0, 1, 0),
            new Vector3(0, 1, 0),
        };

        Vector4[] tangents = new Vector4[] {
            new Vector4(1, 0, 0),
            new Vector4(1, 0, 0),
            new Vector4(1, 0, 0),
            new Vector4(1, 0, 0),
        };

        Vector2[] uv = new Vector2[]
        {
            new Vector2(1, 1),
            new Vector2(1, 0),
            new Vector2(0, 1),
            new Vector2(0, 0),
        };

        // Two triangles share the 1-2 diagonal; their order is clockwise when seen from negative
        // z, which is the side Unity renders.
        int[] triangles = new int[] { 0, 1, 2, 2, 1, 3 };

        mesh.vertices = verts;
        mesh.uv = uv;
        mesh.triangles = triangles;
        mesh.tangents = tangents;
        mesh.normals = normals;
        mesh.Optimize();
        return mesh;
    }

    public static Mesh CreateQuad()
    {
        // Builds a 2 by 2 quad in the XZ plane at y = 0; seen from above, its winding is
        // clockwise, so it renders from +Y, matching its normals.
        Mesh mesh = new Mesh();

        Vector3[] verts = new Vector3[] {
            new Vector3(1, 0, 1),
            new Vector3(1, 0, -1),
            new Vector3(-1, 0, 1),
            new Vector3(-1, 0, -1),
        };

        Vector3[] normals = new Vector3[] {
            new Vector3(0, 1, 0),
            new Vector3(0, 1, 0),
            new Vector3(0, 1, 0),
            new Vector3(0, 1, 0),
        };

        Vector4[] tangents = new Vector4[] {
            new Vector4(1, 0, 0),
            new Vector4(1, 0, 0),
            new Vector4(1, 0, 0),
            new Vector4(1, 0, 0),
        };

        Vector2[] uv = new Vector2[]
        {
            new Vector2(1, 1),
            new Vector2(1, 0),
            new Vector2(0, 1),
            new Vector2(0, 0),
        };

        int[] triangles = new int[] { 0, 1, 2, 2, 1, 3 };

        mesh.vertices = verts;
        mesh.uv = uv;
        mesh.triangles = triangles;
        mesh.tangents = tangents;
        mesh.normals = normals;
        mesh.Optimize();
        return mesh;
    }

    //===============================================================================
    // Misc

    public static Mesh BakeSkinnedMesh(SkinnedMeshRenderer sourceSkinnedMeshRenderer)
    {
        // Bakes the skinned mesh's current pose into a static mesh in the renderer's local space
        // by blending up to four bone transforms per vertex; normals, tangents and bone weights
        // must have one entry per vertex, and the bones array must cover every bone index used.
        Mesh sourceMesh = sourceSkinnedMeshRenderer.sharedMesh;

        Vector3[] vertices = sourceMesh.vertices;
        Vector3[] normals = sourceMesh.normals;
        Vector4[] tangents = sourceMesh.tangents;
        BoneWeight[] weights = sourceMesh.boneWeights;
        Matrix4x4[] bindposes = sourceMesh.bindposes;
        Transform[] bones = sourceSkinnedMeshRenderer.bones;
            
        for(int i = 0; i < vertices.Length; i++)
        {
            Vector3 vertex = vertices[i];
            Vector3 normal = normals[i];
            // The tangent is treated as a direction here, without its w; the original w sign is
            // put back when the result is stored.
            Vector3 tangent = tangents[i];
            int bi = weights[i].boneIndex0;
            // The bindpose takes the vertex into the bone's space, the bone's localToWorldMatrix
            // takes it into the world as currently posed, and worldToLocalMatrix brings it back
            // into the renderer's space.
            Matrix4x4 m = sourceSkinnedMeshRenderer.worldToLocalMatrix * bones[bi].localToWorldMatrix * bindposes[bi];
            // The first bone is always applied, even at zero weight; the other three are added
            // only when their weight is positive.
            Vector3 finalVertex = m.MultiplyPoint3x4(vertex) * weights[i].weight0;
            Vector3 finalNormal = m.MultiplyVector(normal) * weights[i].weight0;
            Vector3 finalTangent = m.MultiplyVector(tangent) * weights[i].weight0;
            bi = weights[i].boneIndex1;
            if(weights[i].weight1 > 0)
            {
                m = sourceSkinnedMeshRenderer.worldToLocalMatrix * bones[bi].localToWorldMatrix * bindposes[bi];
                finalVertex += m.MultiplyPoint3x4(vertex) * weights[i].weight1;
                finalNormal += m.MultiplyVector(normal) * weights[i].weight1;
                finalTangent += m.MultiplyVector(tangent) * weights[i].weight1;
            }
            bi = weights[i].boneIndex2;
            if(weights[i].weight2 > 0)
            {
                m = sourceSkinnedMeshRenderer.worldToLocalMatrix * bones[bi].localToWorldMatrix * bindposes[bi];
                finalVertex += m.MultiplyPoint3x4(vertex) * weights[i].weight2;
                finalNormal += m.MultiplyVector(normal) * weights[i].weight2;
                finalTangent += m.MultiplyVector(tangent) * weights[i].weight2;
            }
            bi = weights[i].boneIndex3;
            if(weights[i].weight3 > 0)
            {
                m = sourceSkinnedMeshRenderer.worldToLocalMatrix * bones[bi].localToWorldMatrix * bindposes[bi];
                finalVertex += m.MultiplyPoint3x4(vertex) * weights[i].weight3;
                finalNormal += m.MultiplyVector(normal) * weights[i].weight3;
                finalTangent += m.MultiplyVector(tangent) * weights[i].weight3;
            }
            // Blending transformed directions changes their length, so normals and tangents are
            // rescaled to unit length.
            finalTangent.Normalize();
            finalNormal.Normalize();
            vertices[i] = finalVertex;
            normals[i] = finalNormal;
            tangents[i] = new Vector4(finalTangent.x, finalTangent.y, finalTangent.z, tangents[i].w);
        }

        Mesh mesh = new Mesh();
        mesh.name = sourceMesh.name + "_Baked";
        mesh.vertices = vertices;
        mesh.normals = normals;
        mesh.tangents = tangents;
        mesh.uv = sourceMesh.uv;
        mesh.uv2 = sourceMesh.uv2;
        mesh.uv2 = sourceMesh.uv2;
        mesh.colors32 = sourceMesh.colors32;
        // mesh.triangles first puts every index into one submesh; setting subMeshCount and then
        // each submesh's own triangles restores the source layout.
        mesh.triangles = sourceMesh.triangles;
        mesh.subMeshCount = sourceMesh.subMeshCount;
        for(int i = 0; i < sourceMesh.subMeshCount; i++)
        {
            mesh.SetTriangles(sourceMesh.GetTriangles(i), i);
        }
        // Bounds are recomputed because the baked vertices differ from the bind-pose vertices.
        mesh.RecalculateBounds();
        return mesh;
    }

    //===============================================================================
    // Sorting order

    public static void ComputeSortOrder(Object obj)
    {
        // Wraps the single object in an array so both overloads share one path.
        ComputeSortOrder(new Object[] { obj });
    }

    public static void ComputeSortOrder(Object[] objs)
    {
        foreach(Object obj in objs) 
        {
            // Objects that are not Renderers are skipped.
            Renderer renderer = obj as Renderer;
            if(renderer != null)
            {
                // Render queue 3000 and above is Unity's transparent range; the other renderers
                // are reset to order 0.
                bool isTransparent = renderer.sharedMaterial != null && renderer.sharedMaterial.renderQueue >= 3000;
                // The order is the negated world z of the bounds center, truncated toward zero: z
                // = 12.7 gives -12, so renderers further along +Z get lower orders and draw
                // earlier. Centers between -1 and 1 in z all get 0.
                int computedOrder = (int)(-renderer.bounds.center.z);
                renderer.sortingOrder = isTransparent ? computedOrder : 0;
            }
        }
    }
}
