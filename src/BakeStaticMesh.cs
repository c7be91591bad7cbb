/*
 * Replaces each skinned mesh under this object with a static baked copy and can put the originals
 * back. Lock collects the child SkinnedMeshRenderers, records their GameObjects as sources if none
 * are recorded yet, creates MeshFilter copies through MeshUtilities and deactivates the sources.
 * Revert reactivates each source, copies shadow, material and light probe settings back from its
 * baked partner, and then destroys the baked objects. The two lists are paired by index, and that
 * pairing is the only link Revert has between a baked object and its source.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BakeStaticMesh : MonoBehaviour 
{
	[HideInInspector] public bool showSuffixOptions = false;
	
	[SerializeField] List<GameObject> _sourceObjects = new List<GameObject>(0);
	/// <summary>
	/// Keyed by the baked object's name. When two baked objects share a name, only the first mesh
	/// is kept.
	/// </summary>
	[SerializeField] Dictionary<string, Mesh> _bakedMeshes = new Dictionary<string, Mesh>(0);
	[HideInInspector] public List<GameObject> _bakedObjects = new List<GameObject>(0);
	
	[HideInInspector] public bool setColliderBySuffix = true;
	[HideInInspector] public string suffixColliderName = "_col";
	
	void Start()
	{
		if (Application.isEditor && _sourceObjects == null)
			Lock();
	}
	
	[ContextMenu("Lock")]
	public void Lock()
	{
		// When more than one BakeStaticMesh is on this GameObject, this instance destroys itself
		// and bakes nothing.
		Component[] attachedScripts = this.gameObject.GetComponents(typeof(BakeStaticMesh));
		if (attachedScripts.Length > 1)
		{
			DestroyImmediate(this);
			return;
		}
		
		SkinnedMeshRenderer[] skins = MeshUtilities.GetChildSkinnedMeshRenderers(transform);
		// The sources are filled only when the list is empty, so a later Lock reuses the list
		// recorded earlier.
		if (_sourceObjects.Count == 0)
		{
			for (int i = 0 ; i < skins.Length ; i ++)
			{
				_sourceObjects.Add(skins[i].gameObject);
			}
		}
		
		MeshFilter[] meshFilters = MeshUtilities.InstantiateAllSkinnedMeshRenderersAsMeshFilters(skins);
		for (int i = 0 ; i < meshFilters.Length ; i ++) 
		{
			GameObject meshObj = meshFilters[i].gameObject;
			if (!_bakedMeshes.ContainsKey(meshObj.name))
				_bakedMeshes.Add (meshObj.name, meshFilters[i].sharedMesh);
			
			_bakedObjects.Add(meshObj);
			// This uses the same index i into _sourceObjects, so baked copy i is taken to belong
			// to recorded source i.
			_sourceObjects[i].SetActive(false);
			
			if (setColliderBySuffix)
			{
				// With the default suffix "_col", an object named "wall_col(Baked)" keeps only its
				// collider, because its MeshFilter and Renderer are removed. Every other baked
				// object keeps its render components and loses its collider.
				if (meshObj.transform.name.EndsWith (string.Format("{0}(Baked)", suffixColliderName)))
				{
					DestroyImmediate(meshObj.GetComponent<MeshFilter>());
					DestroyImmediate(meshObj.GetComponent<Renderer>());
				}
				else
				{
					DestroyImmediate(meshObj.GetComponent<Collider>());
				}	
			}
		}
	}
	
	[ContextMenu("Revert")]
	public void Revert()
    {
        for (int i = 0; i < _sourceObjects.Count; i++)
        {
            // When the counts differ, Revert logs an error and returns. On the first pass this
            // means nothing has been changed.
            if (_sourceObjects.Count != _bakedObjects.Count)
            {
                Debug.LogError("Source object \"SkinnedMeshRenderer\" has been modified beyond recovery.");
                return;
            }

            GameObject source = _sourceObjects[i];
            GameObject bake = _bakedObjects[i];

            // A source without a Renderer is only logged, but its baked partner is still destroyed
            // below.
            if (source.GetComponent<Renderer>() == null)
            {
                Debug.LogError("Source object \"SkinnedMeshRenderer\" has been modified beyond recovery.");
            }
            else
            {
                source.SetActive(true);

                if (bake != null && bake.GetComponent<Renderer>() != null)
                {
                    source.GetComponent<Renderer>().enabled = true;
                    source.GetComponent<Renderer>().castShadows = bake.GetComponent<Renderer>().castShadows;
                    source.GetComponent<Renderer>().receiveShadows = bake.GetComponent<Renderer>().receiveShadows;
                    // Materials are copied only when the baked renderer has at least one, so an
                    // empty array does not wipe the source's materials.
                    if(bake.GetComponent<Renderer>().sharedMaterials.Length > 0)
					{
						source.GetComponent<Renderer>().sharedMaterials = bake.GetComponent<Renderer>().sharedMaterials;
					}
                    source.GetComponent<Renderer>().useLightProbes = bake.GetComponent<Renderer>().useLightProbes;
                    if (bake.GetComponent<Renderer>().useLightProbes)
                    {
                        source.GetComponent<Renderer>().probeAnchor = bake.GetComponent<Renderer>().probeAnchor;
                    }
                }
            }

            DestroyImmediate(bake);
        }
        // _sourceObjects is kept, so the next Lock bakes the same sources again.
        _bakedObjects.Clear();
    }
}
