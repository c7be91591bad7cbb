/*
 * At Start, when isOptimized is set, rebuilds groups of prefab instances from stored local
 * transforms. Each PrefabCollection pairs one prefab with a list of TransformPositionData, and
 * each entry becomes one instance under this object with its position, rotation and scale applied.
 * The Transform constructor of TransformPositionData captures those same three local values.
 */
using UnityEngine;
using System.Collections.Generic;
using ElvaRen.Framework;

public class PrefabCollectionSerializer : MonoBehaviour 
{
	public List<PrefabCollection>collections;
	public bool isOptimized;
	
	
	void Start()
	{
		if(isOptimized)
		{
			RecreateCollections();
		}
	}
	
	void RecreateCollections()
	{
		
		
		for(int i = 0; i < collections.Count;i++)
		{
			

			for(int j = 0; j < collections[i].positions.Count; j++)
			{
				GameObject go = (GameObject)GameObject.Instantiate(collections[i].prefabGO);
				// The parent is set before the local values so that they are applied relative to
				// this object.
				go.transform.parent = transform;

				go.transform.localPosition = collections[i].positions[j].localPosition;
				go.transform.localRotation = collections[i].positions[j].localRotation;
				go.transform.localScale = collections[i].positions[j].localScale;
			}
		}
	}
}

[System.Serializable]
public class PrefabCollection
{
	public GameObject prefabGO;
	public List<TransformPositionData> positions;
}

[System.Serializable]
public class TransformPositionData
{
	public Vector3 localPosition;
	public Vector3 localScale;
	public Quaternion localRotation;

	public TransformPositionData() {}

	public TransformPositionData(Transform transform)
	{
		localPosition = transform.localPosition;
		localScale = transform.localScale;
		localRotation = transform.localRotation;
	}
}
