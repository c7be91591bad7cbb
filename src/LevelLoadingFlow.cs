using System;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using static ElvaRen.Messages.Tentacles2Touch.InputMessages;
using static ElvaRen.Messages.Fabric.VolumeMessages;

/// <summary>
/// Handles the entire flow of loading a level. It starts loading core components for a level, 
/// loads the scene for it, waits for core and scene loading to then trigger start of level.
/// 
/// To start the level it broadcasts a bunch of messages (probably could be done w/ 1 message, but different listeners 
/// were in different areas and they could be listening for messages. Design flaw.
/// 
/// 1. Start TransitionIn - CurtainOverlay and UIController
/// 2. TransitionIn done
/// 3. LoadingDone and remove scenecamera - Remove scene shit behind curtain
/// 
/// 4. IF(waitingForTapInput) EnterTransitionFromLoopingMid
/// 5. ExitTransitionFromLoopingMid - CurtainOverlay goes down
/// 6. TransitionOut done - CurtainOverlay's Destroyer destroys itself and LoadingScene object
/// 
/// </summary>
public class LevelLoadingFlow : MonoSingleton<LevelLoadingFlow>
{
	private const bool simultanouesLevelAndComponentLoading = true;
	private SceneAsset levelToLoad;
	private bool waitingForTapInput;
	private bool sprintReady = false;
	private bool loadingDone;
	private bool isLoadingLevel;
	private bool firstLoadFrame = true;
	
	protected override void Awake()
	{
		base.Awake();		
		OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(gameObject);
	}
	
	/// <summary>
	/// A null level is ignored, so no transition starts and no SprintIsReady listener is
	/// registered.
	/// </summary>
	public void StartLoadLevelFlow(SceneAsset levelToLoad, bool waitForTapInput)
	{
		if(levelToLoad == null)
			return;
		// Every flag is reset here so the same singleton can run the flow again for the next
		// level.
		sprintReady = false;
		this.waitingForTapInput = waitForTapInput;
		this.loadingDone = false;
		firstLoadFrame = true;
		isLoadingLevel = false;
		
		this.levelToLoad = levelToLoad;	
		
		TransitionManagerGlobal.StartTransitionToLoopingMid(EnterTransition, TransitionUpdate);
		
		// Registered after the transition starts; SprintIsReady is the level-side half of the done
		// check and unregisters itself once received.
		MessageSystem.Register<SprintIsReady>(this.SprintIsReady);
	}
	
	private void EnterTransition()
	{
		MessageSystem.Send(new LoadingStarted());
		MessageSystem.Send(new LoadingProgress(0));
		TimeUtils.FlushTimeScaleMods();
		TimeUtils.FlushTimeStoppers();
		// Game time stays stopped under the "LoadingLevel" key until the curtain exits, either
		// right away or after a tap.
		TimeUtils.AddStopTime("LoadingLevel");
		
		if(UIController.IsLoaded)
		{
			UIController.Instance.CloseAllPanelsImmediate();
			PlayMakerFSM.BroadcastEvent("ResetFSM");
			LemmyTouchInput.FlushDisableInputs();
		}
		
		// The scene load may start here, during a core component step in TransitionUpdate, or once
		// all core components exist; LoadLevel guards against starting twice.
		if(Core.AllowLevelLoad)
		{
			LoadLevel();
		}
	}
	
	private void TransitionUpdate()
	{
		if(loadingDone)
			return;
		
		// The first update is skipped so the curtain can activate its camera before loading work
		// begins.
		if(firstLoadFrame) // We need to wait one frame so that the 
		{ // curtains can activate the camera.
			firstLoadFrame = false;
			return;
		}
		
		CoreComponentsLoadedCheck();
		LoadingDoneCheck();
		
		// Once loading is done this frame, no further progress is reported and no more components
		// are loaded.
		if(loadingDone)
			return;
		
		// Update progress screen
		float progress = 0;
		// Example: core components 0.8 loaded and scene 0.4 loaded gives (0.8+0.4)*0.5 = 0.6.
		// Before the scene load starts, the bar cannot pass 0.5.
		if(SceneLoadingHandler.Instance.IsLoadingLevel || SceneLoadingHandler.Instance.LoadingLevelDone)
		{
			// Progress for sprint is 50% core components and 50% level loading
			progress = (Core.GetComponentsLoadedFraction() + 
						SceneLoadingHandler.Instance.GetLoadingProgressFraction())*0.5f;
		}
		else
		{
			// Progress for sprint is 50% core components
			progress = Core.GetComponentsLoadedFraction()*0.5f;
		}
		
		MessageSystem.Send(new LoadingProgress(progress));
		
		// At most one core component is created per update, so the curtain keeps animating and
		// progress keeps being sent.
		if(Core.coreComponentsBeingCreated)
		{
			Core.LoadNextComponent();
			if(Core.AllowLevelLoad)
			{
				LoadLevel();
			}
		}		
	}
	
	private void CoreComponentsLoadedCheck()
	{
		if(loadingDone)
			return;
		
		if(isLoadingLevel)
			return;
		
		if(!Core.coreComponentsCreated)
			return;
	
		LoadLevel();
	}
	
	private void LoadLevel()
	{
		// This guard lets several paths call LoadLevel while the scene load starts only once per
		// flow.
		if(isLoadingLevel)
			return;
		isLoadingLevel = true;
		SceneLoadingHandler.Instance.LoadScene(levelToLoad.SceneName, null);
	}
	
	private void SprintIsReady(SprintIsReady message)
	{
		sprintReady = true;
		MessageSystem.UnRegister<SprintIsReady>(this.SprintIsReady);
	}
	
	private void LoadingDoneCheck()
	{
		if(loadingDone)
			return;
		// check if loading is done
		if(!Core.coreComponentsCreated)		// Core components
			return;
		// Both core components and the level's SprintIsReady are needed; either may arrive first.
		if(!sprintReady)			// Level loading and instatiation
			return;
		
		MessageSystem.Send(new UpdateVolumeSettings());
		
		MessageSystem.Send(new LoadingInTransitionDone());
		
		loadingDone = true;
		
		// Without a tap wait, the curtain exits and time resumes at once. Otherwise both wait for
		// OnAnyKey.
		if(!this.waitingForTapInput)
		{
			TransitionManagerGlobal.ExitTransitionFromLoopingMid();
			TimeUtils.RemoveStopTime("LoadingLevel");
		}
		else
		{
			waitingForTapInput = true;
			MessageSystem.Register<AnyInput>(OnAnyKey, gameObject);
		}
	}
	
	private void OnAnyKey(AnyInput message)
	{
		// The flag ensures a single exit, even if more input arrives before the unregister takes
		// effect.
		if(waitingForTapInput)
		{
			TimeUtils.RemoveStopTime("LoadingLevel");
			MessageSystem.UnRegister<AnyInput>(OnAnyKey);

			TransitionManagerGlobal.ExitTransitionFromLoopingMid();
			waitingForTapInput = false;
		}
	}
	
	
}
