/*
 * Keeps Unity objects grouped by category string behind static methods. Every entry point calls
 * Create first, which makes a single hidden GameObject that is kept across scene loads. Awake
 * stores the instance, so the dictionary lives as long as that object. A category's list gains an
 * object only if the list does not already contain it.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssetBank : MonoBehaviour {
	private static AssetBank _instance;
	private Dictionary<string, List<Object>> assets = new Dictionary<string, List<Object>>();

	private static AssetBank Instance
	{
		get
		{
			if (_instance == null)
			{
				Create();
			}
			return _instance;
		}
	}

	public static void Create()
	{
		if (_instance != null)
		{
			return;
		}
		
		GameObject go = new GameObject();
		// AddComponent runs Awake at once on this new active object, so _instance is already set
		// when Create returns.
		go.AddComponent<AssetBank>();
		go.name = "_AssetBank";
		
		OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(go);
	}

	void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public static void AddAsset(Object asset, string category)
	{
		Create();
		
		if (!Instance.assets.ContainsKey(category))
		{
			Instance.assets.Add(category, new List<Object>());
		}
		
		if (!Instance.assets[category].Contains(asset))
		{
			Instance.assets[category].Add(asset);
		}
	}

	public static void AddAssets(Object[] assets, string category)
	{
		Create();
		
		if (!Instance.assets.ContainsKey(category))
		{
			Instance.assets.Add(category, new List<Object>());
		}
		
		for (int i = 0; i < assets.Length; i++)
		{
			if (!Instance.assets[category].Contains(assets[i]))
			{
				Instance.assets[category].Add(assets[i]);
			}
		}
	}

	public static void ClearBank()
	{
		Create();
		Instance.assets.Clear();
	}

	public static void ClearBank(string category)
	{
		Create();
		if (Instance.assets.ContainsKey(category))
		{
			// An unknown category is ignored, and a known one keeps its key with an empty list.
			Instance.assets[category].Clear();
		}
	}
}
