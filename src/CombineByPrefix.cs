/*
 * Sorts child meshes into groups by name prefix and merges each group into a new static child
 * object. Skinned meshes are first instantiated as mesh filters. Every child mesh filter is then
 * deactivated and assigned to the first prefixGroups entry whose prefix starts its name, or to a
 * final catch-all group. Each group goes to CombineChildren.Combine with its own "Combined meshN"
 * output object. Groups flagged toCollider get their renderer disabled and a MeshCollider that
 * uses the combined mesh.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PrefixCombineType 
{
	public string prefix;
	public bool toCollider;
}

public class CombineByPrefix : MonoBehaviour 
{
	public PrefixCombineType[] prefixGroups;
	
	[ContextMenu("Combine")]
	void Combine()
	{
		// When more than one CombineByPrefix is on this GameObject, this instance destroys itself
		// and combines nothing.
		Component[] attachedScripts = this.gameObject.GetComponents(typeof(CombineByPrefix));
		if (attachedScripts.Length > 1)
		{
			DestroyImmediate(this);
			return;
		}
		
		SkinnedMeshRenderer[] skins = MeshUtilities.GetChildSkinnedMeshRenderers(transform);
		MeshFilter[] meshFilters = MeshUtilities.InstantiateAllSkinnedMeshRenderersAsMeshFilters(skins);
		
		MeshFilter[] children = MeshUtilities.GetChildMeshFilters(transform);
		List<List<MeshFilter>> combineGroups = new List<List<MeshFilter>>(0);
		
		// Makes one list per prefix plus one extra list for unmatched names. With two prefixes,
		// lists 0 and 1 take the prefixed meshes and list 2 takes the rest.
		for (int i = 0 ; i < prefixGroups.Length+1 ; i ++) 
			combineGroups.Add(new List<MeshFilter>(0));

		string name; 
		bool found;
		MeshFilter mf;
		
		for (int j = 0 ; j < children.Length ; j ++) 
		{
			mf = children[j];
			name = mf.transform.name;
			found = false;
			mf.gameObject.SetActive(false);
			
			for (int i = 0 ; i < prefixGroups.Length ; i ++) 
			{
				// The first matching prefix wins. With prefixes "wall" and "wall_top", an object
				// named "wall_top1" goes into group 0.
				if (!name.StartsWith(prefixGroups[i].prefix))
					continue;
				
				combineGroups[i].Add(mf);
				found = true;
				break;
			}
			if (!found)
				combineGroups[prefixGroups.Length].Add(mf);
		}
		
		GameObject[] output = new GameObject[combineGroups.Count];
		for (int i = 0 ; i < combineGroups.Count ; i ++) 
		{
			output[i] = new GameObject(string.Format("Combined mesh{0}", i));
			output[i].transform.parent = transform;
			output[i].transform.localPosition = Vector3.zero;
			output[i].transform.localRotation = Quaternion.identity;
		}
		
		List<MeshFilter> col;
		MeshFilter[] childfilter;
		
		for (int i = 0 ; i < prefixGroups.Length ; i ++) 
		{
			col = combineGroups[i];
			childfilter = new MeshFilter[col.Count];
			for (int j = 0 ; j < childfilter.Length ; j ++) 
				childfilter[j] = col[j];
			
			CombineChildren.Combine(childfilter, output[i].transform, false, prefixGroups[i].toCollider);
			// The collider path runs only when Combine left a Renderer on the output. In every
			// other case any Collider on the output is destroyed.
			if (prefixGroups[i].toCollider && output[i].GetComponent<Renderer>() != null)
			{
				output[i].GetComponent<Renderer>().enabled = false;
				MeshCollider mc = output[i].AddComponent(typeof(MeshCollider)) as MeshCollider;
				mf = output[i].GetComponent<MeshFilter>();
				mc.sharedMesh = mf.sharedMesh;
			}
			else
			{
				DestroyImmediate(output[i].GetComponent<Collider>());
			}
			output[i].isStatic = true;
		}
		
		// The catch-all group is combined without any collider handling.
		col = combineGroups[prefixGroups.Length];
		childfilter = new MeshFilter[col.Count];
		for (int j = 0 ; j < childfilter.Length ; j ++) 
			childfilter[j] = col[j];
		
		CombineChildren.Combine(childfilter, output[prefixGroups.Length].transform, false, false);
		output[prefixGroups.Length].isStatic = true;
	}
}
