/*
 * Draws each vertex normal of this object's mesh as a yellow ray every frame, in edit mode as
 * well. The mesh comes from the serialized field if it is set, otherwise from a MeshFilter, then
 * from a SkinnedMeshRenderer. It is cached once found.
 */
using UnityEngine;

[ExecuteInEditMode]
public class showNormals : MonoBehaviour 
{

    [SerializeField]
    private Mesh mesh;

    // Update is called once per frame
    void Update () 
	{
        if (mesh == null)
		{
			MeshFilter mf = GetComponent(typeof(MeshFilter)) as MeshFilter;
            if (mf != null)
                mesh = mf.sharedMesh;
			else
			{
				SkinnedMeshRenderer smr = GetComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
				if (smr != null)
					mesh = smr.sharedMesh;
			}
		}
		
		if (mesh != null)
		{
			for (int i=0 ; i<mesh.vertexCount ; i++ )
			{
				// MultiplyVector applies the transform's scale, so an object scaled by 2 draws
				// rays twice as long.
				Debug.DrawRay(transform.localToWorldMatrix.MultiplyPoint3x4(mesh.vertices[i]), transform.localToWorldMatrix.MultiplyVector(mesh.normals[i]), Color.yellow);
			}
		}
    }
}
