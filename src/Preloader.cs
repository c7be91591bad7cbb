/*
 * Runs the startup splash sequence as a state machine while framework core components are created,
 * then loads the first gameplay scene. Start enters firstFramePreload, which sets up the overlay
 * and the first splash. secondFramePreload starts core creation, and thirdFramePreload chooses
 * fadeIn or looping. Looping holds each splash for its duration, loads at most one core component
 * per frame, and moves on through fadeOut, changeSplash and fadeIn. After the last splash, and
 * once level loading is allowed, splashesDone loads the scene. This object is destroyed when core
 * creation has finished.
 */
using UnityEngine;
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;

public class Preloader : FSMMonoBehaviour
{

	/// <summary>
	/// Set in Awake, and nothing here clears it again.
	/// </summary>
	public static bool gameStartedThroughPreloader = false;
	
	public SplashEntry[] splashes;
	/// <summary>
	/// The clamp keeps the index on the last splash once splashIndex runs past the end. It requires
	/// at least one entry.
	/// </summary>
	SplashEntry currentSplash { get{ return splashes[Mathf.Clamp(splashIndex,0,splashes.Length-1)]; } }

	public Renderer fadeToBlackRenderer;
	private Material fadeToBlackMaterial;

	public Renderer splashRenderer;
	private Material splashMaterial;

	private int splashIndex;

	public Color fadeOutColor = Color.black;
	public Color fadeInColor = Color.white;

	public AnimationCurve fadeInCurve;
	public float fadeInDuration;

	public float fadeOutDuration;
	public AnimationCurve fadeOutCurve;

	public bool skipFirstFadeFromBlack = true;
	public bool skipLastFadeFromBlack = true;

	public bool DisableLoadingDuringSplashes;
	
	private FSMState firstFramePreload;
	private FSMState secondFramePreload;
	private FSMState thirdFramePreload;
	private FSMState changeSplash;
	private FSMState fadeIn;
	private FSMState loopingSplash;
	private FSMState fadeOut;
	private FSMState splashesDone;

    void Awake()
    { 
        gameStartedThroughPreloader = true;

		// Game loading FSM
		firstFramePreload 	= AddStateToList("firstFramePreload", 	FirstFramePreload);
		secondFramePreload 	= AddStateToList("secondFramePreload", 	SecondFramePreload);
		thirdFramePreload	= AddStateToList("thirdFramePreload", 	ThirdFramePreload);
		fadeIn 				= AddStateToList("fadeIn", 				FadeInUpdate);
		fadeOut				= AddStateToList("fadeOut", 			FadeOutUpdate);
		changeSplash 		= AddStateToList("changeSplash", 		ChangeSplashUpdate);
		loopingSplash 		= AddStateToList("looping", 			LoopingUpdate);
		splashesDone 		= AddStateToList("splashesDone", 		SplashedDoneUpdate, SplashesDoneEnter);

		// fadeIn is followed by loopingSplash and fadeOut by changeSplash, each lasting its
		// inspector duration.
		fadeIn.stateDuration 	= fadeInDuration;
		fadeIn.nextState 		= loopingSplash;

		fadeOut.stateDuration 	= fadeOutDuration;
		fadeOut.nextState		= changeSplash;
		
		MessageSystem.Send<PreloaderMessages.PreloadingStarted>();
    }
	
	void Start()
	{
		OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(gameObject);
		ChangeState(firstFramePreload);
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		for(int i = 0;i<splashes.Length;i++)
		{
			Localizor.Instance.ReleaseTextureReference(splashes[i].texture.ElementID);
		}
	}

	void FirstFramePreload(float deltaTime)
	{
		
		fadeToBlackMaterial = fadeToBlackRenderer.material;
		if (splashMaterial == null)
		{
			splashMaterial = splashRenderer.material;
		}
		
		splashMaterial.SetTexture("_MainTex", splashes[0].texture.Texture);
		
		// When the first fade is skipped, the overlay starts at fadeInColor, matching the state a
		// finished fadeIn would leave.
		if (skipFirstFadeFromBlack)
		{
			fadeToBlackMaterial.SetColor("_Color", fadeInColor);
		}
		else
		{
			fadeToBlackMaterial.SetColor("_Color", fadeOutColor);
		}
		
		splashIndex = 0;
		if (splashMaterial == null)
		{
			splashMaterial = splashRenderer.sharedMaterial;
		}
		splashMaterial.SetTexture("_MainTex", currentSplash.texture.Texture);

		ChangeState(secondFramePreload);
	}
	
	void SecondFramePreload(float deltaTime)
	{
		Core.CreateCoreComponents(false);
		ChangeState(thirdFramePreload);
	}
	
	void ThirdFramePreload(float deltaTime)
	{
		if(skipFirstFadeFromBlack)
		{
			ChangeState(loopingSplash);
		}
		else
		{
			ChangeState(fadeIn);
		}
	}
	
	void ChangeSplashUpdate(float deltaTime)
	{
		// The index is advanced before the texture is applied, so a fadeOut after splash 0 shows
		// splash 1 during the following fadeIn.
		splashIndex++;
		if (splashMaterial == null)
		{
			splashMaterial = splashRenderer.sharedMaterial;
		}
		splashMaterial.SetTexture("_MainTex", currentSplash.texture.Texture);
		
		ChangeState(fadeIn);
	}
	
	void FadeInUpdate(float deltaTime)
	{
		float fraction 	= fadeInCurve.Evaluate(stateFraction);
		// Both fades lerp from fadeOutColor to fadeInColor, so the curve shape sets the direction.
		// A curve value of 0.25 gives a color a quarter of the way toward fadeInColor, and a
		// falling fadeOutCurve fades toward fadeOutColor.
		Color color 	= Color.Lerp(fadeOutColor, fadeInColor, fraction);
		
		fadeToBlackMaterial.SetColor("_Color", color);
	}
	
	void FadeOutUpdate(float deltaTime)
	{
		float fraction  = fadeOutCurve.Evaluate(stateFraction);
		Color color 	= Color.Lerp(fadeOutColor, fadeInColor, fraction);

		fadeToBlackMaterial.SetColor("_Color", color);
	}

	void LoopingUpdate(float deltaTime)
	{
		// After a non-last splash's duration, the machine fades out to the next splash. On the
		// last splash it waits for Core.AllowLevelLoad and keeps loading components each frame,
		// ignoring DisableLoadingDuringSplashes.
		if(stateTime >= currentSplash.duration)
		{
			if(splashIndex >= splashes.Length-1)
			{
				if (Core.AllowLevelLoad)
				{
					if(skipLastFadeFromBlack)
					{
						ChangeState(splashesDone);
					}
					else
					{
						// Passes splashesDone in place of the changeSplash follow-up configured in
						// Awake, so the final fade ends the sequence.
						ChangeState(fadeOut,fadeOutDuration,splashesDone);
					}
				}
				else
				{
					Core.LoadNextComponent();
				}
			}
			else 
			{
				ChangeState(fadeOut);
			}
			
		}
		else
		{
			// While a splash is showing, loading happens only if creation is underway and
			// unfinished, not disabled, and components remain, with at most one per frame.
			int maxLoadsPerFrame = 1;
			
			while (	Core.coreComponentsBeingCreated 
			     && !Core.coreComponentsCreated 
			     && !DisableLoadingDuringSplashes 
			     && Core.PreLevelLoadComponentsLeft > 0 
			     && maxLoadsPerFrame > 0)
			{
					maxLoadsPerFrame--;
					Core.LoadNextComponent();
			}
		}
	}
	
	void SplashesDoneEnter()
	{
		LoadFirstScene();
	}

	void SplashedDoneUpdate(float deltaTime)
	{
		// The object waits here until core components exist. Destroying it then triggers
		// OnDestroy, which releases each splash texture reference.
		if(Core.coreComponentsCreated)
		{
			Destroy(gameObject);
		}
	}
	
	void LoadFirstScene()
	{
        // The endless scene is chosen only when the last played mode was EndlessRunner; any other
        // mode loads the campaign scene.
        if (MonoSingleton<SessionHandler>.Instance.SaveGame.LastPlayedGameMode == GameMode.EndlessRunner)
            Core.LoadLevel(LevelDatabase.Instance.endlessAsset);
        else
            Core.LoadLevel(LevelDatabase.Instance.campaignAsset);
	}
}

[System.Serializable]
public class SplashEntry
{
	public LocalizedTexture texture;
	public float duration;
}
