/*
 * Holds the registry of spawn pools, created by loading the PoolManager scene additively; Init
 * then picks the pool keyed Pool as generalPool and moves it to the permanent framework folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public static class PoolManager {
	public static readonly SpawnPoolsDict Pools	 = new SpawnPoolsDict();
	public static SpawnPool generalPool { get; private set; }

	public static void LoadPools () {
		// A non-empty registry means the scene was already loaded, so a second load is refused
		// with an error.
		if (Pools.Count == 0) {
			Application.LoadLevelAdditive("PoolManager");
		}else{
			Debug.LogError("Pools already loaded");
		}
	}
	
	/// <summary>
	/// Must run as a coroutine: it yields each frame until the load finishes, then calls callback.
	/// </summary>
	public static IEnumerator LoadPoolsAsync (Action callback) {
		AsyncOperation operation = Application.LoadLevelAdditiveAsync("PoolManager");
		
	    while (!operation.isDone) {
	        yield return null;
	    }
	    
	    callback.Invoke();
	}

	internal static void Init(SpawnPool spawnPool) {
		generalPool = Pools["Pool"];
		OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(generalPool.gameObject);
	}
}
