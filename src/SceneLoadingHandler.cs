using UnityEngine;
using System.Collections;

using ElvaRen.Framework;

public class SceneLoadingHandler : MonoSingleton<SceneLoadingHandler>
{
	/// <summary>
	/// Delegate method for scene load complete callback
	/// </summary>
	public delegate void OnLoadComplete();

	/// <summary>
	/// Priority the scene loading should be executed with. 
	/// ARM / Android recommended: ThreadPriority.High
	/// All else recommended: ThreadPriority.Normal
	/// </summary>
	public ThreadPriority sceneLoadPriority = ThreadPriority.High;

	/// <summary>
	/// The name of the scene that loads new scenes.
	/// This scene should only consiste of the loading
	/// screen elements, so that it loads as quick as possible.
	/// </summary>
	public string sceneLoaderScene = "LoadScreen";

	/// <summary>
	/// Name of the last loaded scene.
	/// Will be used to identify what loading message to display last.
	/// </summary>
	public string lastLoadedSceneName = string.Empty;

	private OnLoadComplete onLoadComplete;

	private static SceneLoadingHandler instance;

	private bool loadSceneLoaderAtNextLateUpdate = false;
	private bool doActualLoadNextUpdate = false;
	AsyncOperation loadOperation;
	bool isLoadingLevel = false;
	bool loadingLevelDone = false;
	int lastLoadMessage = 0;

	bool firstUpdateInLoadingScreen = true;

	/// <summary>
	/// Is the scene loader currently loading a scene?
	/// </summary>
	public bool IsLoadingLevel{
		get { return isLoadingLevel; }
	}

	/// <summary>
	/// Did the loading scene finish loading the new level?
	/// </summary>
	public bool LoadingLevelDone{
		get { return loadingLevelDone; }
	}

	///<Summary> For internal use only.</Summary>
	public enum SceneNameOrIndex { byName, byIndex };
	private SceneNameOrIndex _nameOrIndex = SceneNameOrIndex.byIndex;
	public SceneNameOrIndex nameOrIndex{
		get { return _nameOrIndex; }
		private set { _nameOrIndex = value; }
	}
	public string sceneNameToLoad{ get; private set;}
	public int sceneIndexToLoad{ get;private set;}
	public bool loadedSceneIsSceneLoader{
		// Compares the active level name with sceneLoaderScene; used to tell whether the loading
		// screen is already up.
		get { return Application.loadedLevelName == sceneLoaderScene; }
	}

	protected override void Awake()
	{
		base.Awake();
		OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(gameObject);
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
	void Start(){
		Application.backgroundLoadingPriority = sceneLoadPriority;
	}

    public void LoadScene(string sceneName)
    {
        LoadScene(sceneName, null);
    }

	public void LoadScene(string sceneName, OnLoadComplete onLoadComplete)
	{
		this.onLoadComplete = onLoadComplete;

		nameOrIndex = SceneNameOrIndex.byName; 
		sceneNameToLoad = sceneName;

		// The load runs in two steps: LateUpdate first opens the loader scene, and the target is
		// only started once that scene is active.
		loadSceneLoaderAtNextLateUpdate = true;
		doActualLoadNextUpdate = true;

		loadingLevelDone = false;

		// Set the last loaded scene name to be the name of the scene to load
		// Needed as this method (LoadScene) is the only one used in our game
		lastLoadedSceneName = sceneName;

		gameObject.SetActive(true);
	}

	public void LoadScene(int sceneIndex, string name)
	{
		LoadScene(sceneIndex, name, null);
	}

	public void LoadScene(int sceneIndex, string name, OnLoadComplete onLoadComplete)
	{
		this.onLoadComplete = onLoadComplete;
		
		nameOrIndex = SceneNameOrIndex.byIndex; 
		sceneIndexToLoad = sceneIndex;
		
		// Unlike LoadScene by name, this overload does not reset loadingLevelDone.
		doActualLoadNextUpdate = true;
		loadSceneLoaderAtNextLateUpdate = true;

		lastLoadedSceneName = name;

		gameObject.SetActive(true);
	}

	public void LoadSceneLoader()
	{
		// Set again so that the first LateUpdate inside the loader scene unloads unused assets
		// before the real load starts.
		firstUpdateInLoadingScreen = true;
		Application.LoadLevel(sceneLoaderScene);
	}

	public float GetLoadingProgressFraction()
	{
		if (!IsLoadingLevel || LoadingLevelDone || loadOperation == null)
		{
			// Reports 1 when no load is running or it has already finished, so bars show full
			// outside a load.
			return 1;
		}

		return loadOperation.progress;
	}

	void LateUpdate(){
		if(loadSceneLoaderAtNextLateUpdate){
			loadSceneLoaderAtNextLateUpdate = false;
			if(!loadedSceneIsSceneLoader){
				LoadSceneLoader();
			}

		}
		if(loadedSceneIsSceneLoader){
			if(firstUpdateInLoadingScreen){
				firstUpdateInLoadingScreen = false;
				Resources.UnloadUnusedAssets();
				// Returns so that the async load starts on a later LateUpdate, after the unload
				// has been requested.
				return;
			}else
			if(!isLoadingLevel && doActualLoadNextUpdate){
				doActualLoadNextUpdate = false;
				StartCoroutine(StartLoadAsync());
			}
		}

		if(isLoadingLevel){
			// Counts which tenth of progress has been passed; at most one step per frame.
			if(loadOperation.progress > lastLoadMessage * 0.1f){
				lastLoadMessage ++;
			}
			if(loadOperation.isDone){
				if(onLoadComplete!= null){
					onLoadComplete();
				}
				RenderSettingsHandler.ResetRT();
				loadingLevelDone = true;
				loadOperation = null;
				isLoadingLevel = false;
				// Disables itself after the load completes; each LoadScene call enables it again.
				gameObject.SetActive(false);
			}
		}

	}

	IEnumerator StartLoadAsync()
	{
		isLoadingLevel = true;
        switch (nameOrIndex)
		{
			case SceneNameOrIndex.byIndex:
				loadOperation = Application.LoadLevelAsync(sceneIndexToLoad);
				break;
			case SceneNameOrIndex.byName:
				loadOperation = Application.LoadLevelAsync(sceneNameToLoad);
				break;
			default:
				break;
		}
		
		// The load operation's priority is fixed at 10 whatever sceneLoadPriority is set to.
		loadOperation.priority = 10;
		
		yield return loadOperation;
	}

	IEnumerator StartLoadAdditiveAsync()
	{
		isLoadingLevel = true;
        switch (nameOrIndex)
		{
		case SceneNameOrIndex.byIndex:
				loadOperation = Application.LoadLevelAdditiveAsync(sceneIndexToLoad);
				break;
			case SceneNameOrIndex.byName:
				loadOperation = Application.LoadLevelAdditiveAsync(sceneNameToLoad);
				break;
			default:
				break;
		}

		loadOperation.priority = 10;

		yield return loadOperation;
	}

}
