/*
 * Loads the scene that holds the audio manager, added on top of the scenes already open. Both the
 * blocking and the coroutine form first search for any FabricAudioManager object and skip the load
 * if one exists, so calling them twice does not add a second manager. The constants give the
 * scene's name, its project and relative paths, and a manager name.
 */
using System;
using System.Collections;
using ElvaRen.Framework;
using UnityEngine;

namespace ElvaRen.Framework.Fabric
{
	public static class FabricSceneTools
	{

		public const string SceneName = "AudioManagerScene";
	 	public const string FabricAssetLocalLocation = "Assets/Scenes/Core/AudioManagerScene.unity";
		public const string FabricSceneLocalLocation = "Scenes/Core/AudioManagerScene.unity";
		public const string FabricAudioManagerName = "RSC_FabricAudioManager";

		public static string FabricSceneLocation
		{
			get
			{
				// Builds an absolute file path under the application's data folder, so the result
				// differs between the editor and a built player.
				return Application.dataPath + "/Scenes/Core/AudioManagerScene.unity";
			}
		}

		public static void LoadFabricScene()
		{
			if (GameObject.FindObjectsOfType(typeof(FabricAudioManager)).Length == 0)
			{
				Application.LoadLevelAdditive(SceneName);
			}
			else
			{
				Debug.Log("Fabric Manager already exists, skipping scene load");
			}
		}

		public static IEnumerator LoadFabricSceneAsync(Action callback)
		{
			// The callback is stored on FabricAudioManager before the check, so it is replaced
			// even when the load is skipped; this coroutine never invokes it itself.
			FabricAudioManager.initDoneCallback = callback;

			if (GameObject.FindObjectsOfType(typeof(FabricAudioManager)).Length == 0)
			{
				// This is an IEnumerator, so it only runs if the caller starts it as a coroutine;
				// it yields once per frame until the additive load reports done.
				AsyncOperation operation = Application.LoadLevelAdditiveAsync(SceneName);
				while (!operation.isDone)
				{
					yield return null;
				}
			}
			else
			{
				Debug.Log("Fabric Manager already exists, skipping scene load");
			}
		}
	}
}
