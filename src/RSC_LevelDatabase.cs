/*
 * Holds scene references for the preloader, loading screen, menus, gameplay and support scenes as
 * a MonoRSCSingleton. Its Creator struct supplies the resource path string. Each SceneAsset pairs
 * a path with a scene name.
 */
using System;
using ElvaRen.Framework;

[Serializable]
public class LevelDatabase : MonoRSCSingleton<LevelDatabase, LevelDatabase.Creator>
{
	public SceneAsset preloaderAsset;
	public SceneAsset loadingScreenAsset;
	
	public SceneAsset mainMenuAsset;
	
	public SceneAsset campaignAsset;
	public SceneAsset endlessAsset;
	
	public SceneAsset lemmyAsset;
	public SceneAsset audioManagerAsset;

	public SceneAsset introCustsceneAsset;

	public SceneAsset poolManagerAsset;

	public struct Creator : SingletonCreator
    {
        string SingletonCreator.ResourcePath { get { return "Core/RSC_LevelDatabase"; } }
    }
}

[Serializable]
public class SceneAsset
{
	public string Path;
	public string SceneName;
}
