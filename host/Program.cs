using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using static ElvaRen.Messages.Tentacles2Touch.SessionMessages;

/// <summary>
/// The program's start. It does the engine's part for the first scene, which holds the Preloader
/// with the values the scene gives it, then steps the engine's frame loop until the level scene
/// is loaded and Core has created all its components, printing the log and the start's messages as
/// it goes.
/// </summary>
public static class Program
{
	private const float FrameTime = 1f / 30f;
	private const int MaxFrames = 3000;

	public static int Main(string[] args)
	{
		SceneManager.sceneLoaded += (scene, mode) => Debug.Log("Host: scene loaded: " + scene.name + " (" + mode + ")");
		MessageSystem.Register<PreloaderMessages.PreloadingStarted>(message => Debug.Log("Host: PreloadingStarted"));
		MessageSystem.Register<SavegameLoadDone>(message => Debug.Log("Host: SavegameLoadDone"));
		MessageSystem.Register<CloudLoadDone>(message => Debug.Log("Host: CloudLoadDone"));
		MessageSystem.Register<TransitionInStarted>(message => Debug.Log("Host: TransitionInStarted"));
		MessageSystem.Register<LoadingStarted>(message => Debug.Log("Host: LoadingStarted"));
		int shownTenth = -1;
		MessageSystem.Register<LoadingProgress>(message =>
		{
			if ((int)(message.Progress * 10f) != shownTenth)
			{
				shownTenth = (int)(message.Progress * 10f);
				Debug.Log("Host: LoadingProgress " + message.Progress.ToString("0.00"));
			}
		});

		bool saved = Directory.Exists(Application.persistentDataPath) && Directory.GetFiles(Application.persistentDataPath).Length > 0;
		Debug.Log("Host: data folder " + Application.persistentDataPath + (saved ? " holds saved data" : " is empty, so the game makes a new save game"));

		// Inactive while its fields are filled in, as the engine fills them in before Awake.
		GameObject preloaderObject = new GameObject("Preloader");
		preloaderObject.SetActive(false);
		Preloader preloader = preloaderObject.AddComponent<Preloader>();
		preloader.splashes = new[] { Splash("Splash_Publisher", 2f), Splash("Splash_Developer", 2f) };
		preloader.fadeToBlackRenderer = Quad("FadeToBlack", preloaderObject.transform);
		preloader.splashRenderer = Quad("Splash", preloaderObject.transform);
		preloader.fadeInCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		preloader.fadeOutCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f);
		preloader.fadeInDuration = 0.5f;
		preloader.fadeOutDuration = 0.5f;
		preloader.skipFirstFadeFromBlack = false;
		preloader.skipLastFadeFromBlack = false;
		preloader.onChangeState = state => Debug.Log("Host: Preloader state " + state.name);
		preloaderObject.SetActive(true);

		for (int frame = 1; frame <= MaxFrames; frame++)
		{
			EngineLoop.Frame(FrameTime);
			if (SceneLoadingHandler.IsLoaded && SceneLoadingHandler.Instance.LoadingLevelDone && Core.GetComponentsLoadedFraction() >= 1f)
			{
				Debug.Log("Host: level scene " + Application.loadedLevelName + " loaded and Core's components created after " + frame + " frames");
				// The player quits: the engine tells the game, then ends it.
				EngineLoop.Quit();
				return 0;
			}
		}
		Debug.LogError("Host: no level scene loaded, or Core's components not all created, after " + MaxFrames + " frames");
		return 1;
	}

	private static SplashEntry Splash(string textureID, float duration)
	{
		return new SplashEntry { texture = new LocalizedTexture { ElementID = textureID }, duration = duration };
	}

	private static Renderer Quad(string name, Transform parent)
	{
		GameObject quad = new GameObject(name);
		quad.transform.parent = parent;
		Renderer renderer = quad.AddComponent<MeshRenderer>();
		renderer.sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
		return renderer;
	}
}
