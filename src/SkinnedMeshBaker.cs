/*
 * Replaces every active skinned mesh renderer in the scene with static, non-skinned copies under a
 * new child of this object, and can undo that. Bake disables each renderer it finds and converts
 * its mesh through MeshUtilities. It then builds one MeshFilter object for each returned SubMesh,
 * recording both the renderers and the new objects in the two lists. Reset destroys the recorded
 * objects and re-enables the recorded renderers. Because Bake clears the lists, Reset has to run
 * before a second Bake to remove the first Bake's objects.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class SkinnedMeshBaker : MonoBehaviour
{
    [HideInInspector]
    public readonly List<GameObject> bakedObjects = new List<GameObject>(0);

    [HideInInspector]
    public readonly List<SkinnedMeshRenderer> skinnedMeshRenderers = new List<SkinnedMeshRenderer>(0);

	[ContextMenu("Bake")]
	public void Bake()
	{
        bakedObjects.Clear();
        skinnedMeshRenderers.Clear();

        SkinnedMeshRenderer[] SMRs = (SkinnedMeshRenderer[])FindObjectsOfType(typeof(SkinnedMeshRenderer));
        GameObject bakedParent = new GameObject("bakedParent");

        // bakedParent is parented here, and recorded for Reset, only when at least one renderer
        // was found.
        if(SMRs.Length > 0)
        {
            bakedParent.transform.parent = transform;
            bakedParent.transform.localPosition = Vector3.zero;
            bakedParent.transform.localRotation = Quaternion.identity;
            bakedParent.transform.localScale = Vector3.one;

            bakedObjects.Add(bakedParent);
        }

        for(int i=0; i<SMRs.Length; i++)
        {
            skinnedMeshRenderers.Add(SMRs[i]);
            SMRs[i].enabled = false;

            // Create combined skinned mesh
            Mesh smeshBaked = new Mesh();
            MeshUtilities.SkinnedMeshRendererToMesh(SMRs[i], ref smeshBaked, false);
            SubMesh[] splits = MeshUtilities.SplitIntoSubmeshes(SMRs[i].transform, smeshBaked);

            for(int s=0; s<splits.Length; s++)
            {
                SubMesh subs = splits[s];

                // Construct SMR
                GameObject subObj = new GameObject(string.Format("subMesh{0}", s), typeof(MeshRenderer));

                MeshFilter smf = subObj.AddComponent(typeof(MeshFilter)) as MeshFilter;
                smf.sharedMesh = subs.mesh;

                subObj.transform.position = this.transform.position + subs.localPosition;

                subObj.GetComponent<Renderer>().sharedMaterials = SMRs[i].GetComponent<Renderer>().sharedMaterials;
                subObj.transform.parent = bakedParent.transform;
                // Setting the parent keeps the world position, so this adds the renderer's parent
                // position to the world placement. The renderer must have a parent transform.
                subObj.transform.position += SMRs[i].transform.parent.position;

                subObj.isStatic = true;

                bakedObjects.Add(subObj);
            }
        }
    }

	[ContextMenu("Reset")]
	public void Reset()
	{
	    if(0 < bakedObjects.Count)
	    {
	        for (int i = 0; i < bakedObjects.Count; i++)
	        {
	            // DestroyImmediate lets this run from the context menu in edit mode. Unity also
	            // calls a Reset method when the component is added or reset in the inspector.
	            DestroyImmediate(bakedObjects[i]);
	        }
	    }
        bakedObjects.Clear();

        if(0 < skinnedMeshRenderers.Count)
	    {
	        for (int j = 0; j < skinnedMeshRenderers.Count; j++)
	        {
	            skinnedMeshRenderers[j].enabled = true;
	        }
	    }
        skinnedMeshRenderers.Clear();
	}
}
