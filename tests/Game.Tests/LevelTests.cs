using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ElvaRen.Framework;
using ElvaRen.LevelSections;
using ElvaRen.Tentacles2Touch;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static ElvaRen.Messages.Tentacles2Touch.Analytics;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using static ElvaRen.Messages.Tentacles2Touch.UIMessages;

namespace Game.Tests
{
	/// <summary>
	/// The course of a game on the level sections and the tweakable data the game ships; the scenes
	/// are built as the engine would load them.
	/// </summary>
	public class LevelTests : IDisposable
	{
		readonly List<string> heard = new List<string>();

		public LevelTests()
		{
			TestWorld.Reset();
			SceneManager.sceneLoaded += BuildSection;
		}

		public void Dispose()
		{
			SceneManager.sceneLoaded -= BuildSection;
		}

		void Hear<T>() where T : struct, Message
		{
			MessageSystem.Register<T>(message => heard.Add(typeof(T).Name));
		}

		static void Set(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
		}

		static CameraNode Node(Transform parent, float z)
		{
			var node = new GameObject("Node").AddComponent<CameraNode>();
			node.transform.parent = parent;
			node.transform.localPosition = new Vector3(0f, 0f, z);
			return node;
		}

		/// <summary>
		/// A section's scene as the engine would load it: the section with its camera nodes, and a
		/// pit stop with its checkpoint where the section is one.
		/// </summary>
		static void BuildSection(Scene scene, LoadSceneMode mode)
		{
			LevelSectionDatabase database = LevelSectionDatabase.Instance;
			LevelSectionDatabaseEntry entry = database.activeSections.Concat(new[] { database.introPitstop, database.tutorialMovement, database.tutorialAttacking })
				.FirstOrDefault(e => e.sectionID == scene.name);
			if (scene.name == "IntroCutscene")
			{
				BuildCutscene(scene.name);
			}
			if (entry == null)
			{
				return;
			}
			var root = new GameObject(entry.sectionID);
			root.SetActive(false);
			LevelSection section = root.AddComponent<LevelSection>();
			section.databaseReference = entry;
			section.startNode = Node(root.transform, 0f);
			section.endNode = Node(root.transform, 100f);
			section.startNode.nextNode = section.endNode;
			if (new[] { database.introPitstop, database.startRunPitstop, database.pitStopA, database.pitStopB }.Contains(entry))
			{
				var pitStop = new GameObject("PitStop");
				pitStop.transform.parent = root.transform;
				pitStop.AddComponent<PitStop>().enterSectionRenderSettings = pitStop.AddComponent<RenderAndEffectSettings>();
				var checkPoint = new GameObject("CheckPoint");
				checkPoint.transform.parent = root.transform;
				checkPoint.AddComponent<CheckPoint>();
			}
			root.SetActive(true);
		}

		/// <summary>
		/// A component on an inactive object of its own, its empty fields filled as a scene fills
		/// them: a component or object field with a fresh object (to the given depth).
		/// </summary>
		static T Build<T>(string name, int depth = 0) where T : Component
		{
			var go = new GameObject(name);
			go.SetActive(false);
			T component = go.AddComponent<T>();
			Fill(component, depth);
			return component;
		}

		static void Fill(Component component, int depth)
		{
			for (Type type = component.GetType(); type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type fieldType = field.FieldType;
					if (field.GetValue(component) != null || !(field.IsPublic || field.IsDefined(typeof(SerializeField))) || field.IsDefined(typeof(NonSerializedAttribute)))
					{
						continue;
					}
					if (depth > 0 && typeof(Component).IsAssignableFrom(fieldType) && !fieldType.IsAbstract && fieldType != typeof(Transform))
					{
						var child = new GameObject(field.Name);
						child.transform.parent = component.transform;
						Component value = child.AddComponent(fieldType);
						field.SetValue(component, value);
						Fill(value, depth - 1);
					}
					else if (depth > 0 && fieldType == typeof(GameObject))
					{
						var child = new GameObject(field.Name);
						child.transform.parent = component.transform;
						field.SetValue(component, child);
					}
				}
			}
		}

		/// <summary>
		/// A cutscene of one second-long animation, as its scene holds it.
		/// </summary>
		static void BuildCutscene(string name)
		{
			AnimatedCutsceneController cutscene = Build<AnimatedCutsceneController>(name, 1);
			ScrubbingAnimation scrubbing = Build<ScrubbingAnimation>("Animation", 1);
			scrubbing.clip = new AnimationClip { name = name };
			scrubbing.animation.AddClip(scrubbing.clip, name);
			scrubbing.transform.parent = cutscene.transform;
			var animation = new CutsceneAnimation { animation = scrubbing };
			animation.clipStartAudioEvent = animation.clipEndAudioEvent = (FabricAudioEventTrigger)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(FabricAudioEventTrigger));
			cutscene.animations = new[] { animation };
			cutscene.activeCameraCurve = AnimationCurve.Linear(0f, 0f, 1f, 0f);
			cutscene.gameObject.SetActive(true);
		}

		static void Frames(float seconds)
		{
			for (float time = 0f; time < seconds; time += 1f / 30f)
			{
				EngineLoop.Frame(1f / 30f);
			}
		}

		/// <summary>
		/// Lemmy, as far as the course of a game needs him: his place on the path.
		/// </summary>
		static Lemmy BuildLemmy()
		{
			Lemmy lemmy = Build<Lemmy>("Lemmy");
			lemmy.positionOnMainPath = lemmy.gameObject.AddComponent<PositionOnMainPath>();
			lemmy.gameObject.AddComponent<Rigidbody>();
			return lemmy;
		}

		/// <summary>
		/// Lemmy is put at the start of the pit stop's section and runs into its trigger (physics
		/// raises no events).
		/// </summary>
		static void RunIntoPitStop(string sectionID)
		{
			LevelSection section = UnityEngine.Object.FindObjectsOfType(typeof(LevelSection)).Cast<LevelSection>().Single(found => found.name == sectionID);
			Lemmy.Instance.MoveTo(section.startNode.transform);
			Frames(0.5f);
			section.GetComponentInChildren<PitStop>().SendMessage("TriggeredByLemmyEnter", (Collider)null);
		}

		/// <summary>
		/// Lemmy's scene, the UI's pit stop parts and the level scene of a game mode, as the engine
		/// loads them.
		/// </summary>
		static T BuildLevel<T>() where T : GameFlow
		{
			BuildLemmy().gameObject.SetActive(true);

			Build<PrePitstopInfoQueue>("PrePitstopInfoQueue", 2).gameObject.SetActive(true);
			UICachedPanel pitStopPanel = Build<UICachedPanel>("PitStop");
			PlayMakerFSM menu = pitStopPanel.gameObject.AddComponent<PlayMakerFSM>();
			menu.AddState("Closed");
			menu.AddState("Opened", new ElvaRen.Framework.PlayMaker.Actions.SendUIMessageAction { OnPitStopMenuFullyOpened = true });
			menu.AddState("Left", new ElvaRen.Tentacles2Touch.PlayMaker.Actions.PitstopClosedAction());
			menu.AddTransition("Closed", "OnOpenPanelEnd", "Opened");
			menu.AddTransition("Opened", "OnPanelClosed", "Left");
			menu.AddTransition("Left", "FINISHED", "Closed");
			pitStopPanel.gameObject.SetActive(true);

			var level = new GameObject("Level");
			level.SetActive(false);
			var path = new GameObject("DefaultPath").AddComponent<CurveNodePath>();
			CameraNode first = Node(path.transform, 0f);
			first.nextNode = Node(path.transform, 100f);
			first.Init();
			first.nextNode.Init();
			path.Initialize(first);
			Set(level.AddComponent<CameraPathHandler>(), "defaultPath", path);
			level.AddComponent<LevelHandler>();
			DeathToRestartFlow death = Build<DeathToRestartFlow>("DeathToRestartFlow", 2);
			death.drowsyAwake = new AnimationClip { name = "DrowsyAwake" };
			death.drowsyLoop = new AnimationClip { name = "DrowsyLoop" };
			death.drowsyToSleep = new AnimationClip { name = "DrowsyToSleep" };
			death.gameObject.SetActive(true);
			T flow = level.AddComponent<T>();
			Set(flow, "deathToRestartSequence", death);
			level.SetActive(true);
			return flow;
		}

		/// <summary>
		/// The gameplay camera of Lemmy's scene, following its default controller.
		/// </summary>
		static MainCamera BuildCamera()
		{
			MainCamera camera = Build<MainCamera>("MainCamera", 1);
			camera.gameObject.SetActive(true);
			return camera;
		}

		/// <summary>
		/// Lemmy's health, as Lemmy's scene holds it.
		/// </summary>
		static LemmyHealthLogic BuildHealth()
		{
			GameObject lemmy = Lemmy.Instance.gameObject;
			lemmy.SetActive(false);
			LemmyHealthLogic health = lemmy.AddComponent<LemmyHealthLogic>();
			Fill(health, 1);
			Lemmy.Instance.healthLogic = health;
			lemmy.SetActive(true);
			return health;
		}

		/// <summary>
		/// A test's step in a PlayMaker graph: notes that its state was entered.
		/// </summary>
		class Reached : HutongGames.PlayMaker.FsmStateAction
		{
			public bool reached;

			public override void OnEnter()
			{
				reached = true;
				Finish();
			}
		}

		static List<string> SectionsInScene()
		{
			return LevelSectionsLoader.Instance.GetSectionIDsInScene(new List<string>());
		}

		[Fact]
		public void EndlessRunIsBuiltAndTheFirstPitStopFollowsTheTransition()
		{
			var begun = new List<int>();
			MessageSystem.Register<BeginRun>(message => begun.Add(message.LayerIndex));
			Hear<SprintIsReady>();
			Hear<TransitionOut>();
			PitStop entered = null;
			MessageSystem.Register<EnterPitStop>(message => { entered = message.PitStop; heard.Add("EnterPitStop"); });

			BuildLevel<EndlessFlow>();
			Frames(3f);

			Assert.Equal(new[] { 0 }, begun);
			SprintData sprint = GameFlow.currentSprint;
			Assert.NotEmpty(sprint.entries);
			Assert.Equal(sprint.entries.Concat(new[] { "PitstopA", "PitstopB", "StartRunPitstop" }).OrderBy(id => id), SectionsInScene().OrderBy(id => id));
			Assert.Equal("NewMainPath", CameraPathHandler.Instance.MainPath.name);
			Assert.Contains("SprintIsReady", heard);
			Assert.True(heard.IndexOf("TransitionOut") < heard.IndexOf("EnterPitStop"), string.Join(", ", heard));
			Assert.Equal("StartRunPitstop", entered.connectedSection.name);

			// The next sprint runs from pit stop A to B: A, once left, is not entered again.
			Build<UICachedPanel>("Leaderboard").gameObject.SetActive(true);
			UIController.Instance.ClosePanel("PitStop");
			Frames(0.5f);
			RunIntoPitStop("PitstopA");
			Frames(1f);
			UIController.Instance.ClosePanel("Leaderboard");
			Frames(3f);
			UIController.Instance.ClosePanel("PitStop");
			Frames(0.5f);
			RunIntoPitStop("PitstopA");
			Assert.Equal(2, heard.Count(name => name == "EnterPitStop"));
		}

		[Fact]
		public void FirstCampaignRunPlaysTheIntroThenTheTutorialUpToTheFirstPitStop()
		{
			var begun = new List<int>();
			MessageSystem.Register<BeginRun>(message => begun.Add(message.LayerIndex));
			var entered = new List<string>();
			MessageSystem.Register<EnterPitStop>(message => entered.Add(message.PitStop.connectedSection.name));
			Hear<TransitionOut>();
			Hear<TutorialStepStart>();
			Hear<ExitFirstPitStop>();
			Hear<IntroSequenceDone>();
			Hear<TutorialStepEnd>();

			CampaignFlow flow = BuildLevel<CampaignFlow>();
			flow.tutorialSprint = new SprintData { entries = { "TutorialMovement", "TutorialAttacking" } };
			Frames(3f);

			Assert.Equal(new[] { 1 }, begun);
			Assert.True(CampaignFlow.IsInTutorial);
			Assert.Equal(new[] { "IntroPitstop", "PitstopA", "PitstopB", "StartRunPitstop", "TutorialAttacking", "TutorialMovement" }, SectionsInScene().OrderBy(id => id));
			// The intro plays once the transition is out; its pit stop is passed into the tutorial.
			Assert.Equal(new[] { "TutorialStepStart", "TransitionOut", "IntroSequenceDone", "ExitFirstPitStop" }, heard);
			Assert.Empty(entered);

			RunIntoPitStop("PitstopA");
			Assert.Equal(new[] { "PitstopA" }, entered);
			Assert.Contains("TutorialStepEnd", heard);
			Assert.True(SavedGame().HasBeenInPitstop);
			// The tutorial's challenge is announced, then the pit stop menu opens.
			Frames(1f);
			Assert.Equal(TweakableData.Instance.tutorialChallenge.challengeID, ChallengeHandler.Instance.activeChallenge.challengeID);
			Assert.True(GameObject.Find("PitStop").GetComponent<UICachedPanel>().IsOpen);
		}

		[Fact]
		public void AnIntroHoldingItsLastFrameResumesTimeBeforeItIsTornDown()
		{
			MessageSystem.Register<ElvaRen.Messages.Tentacles2Touch.CutsceneMessages.Loaded>(message => message.cutscene.removePauseTimeOffset = 0.5f);
			Hear<ExitFirstPitStop>();
			Hear<IntroSequenceDone>();
			CampaignFlow flow = BuildLevel<CampaignFlow>();
			flow.tutorialSprint = new SprintData { entries = { "TutorialMovement", "TutorialAttacking" } };
			Frames(3f);
			Assert.Equal(new[] { "ExitFirstPitStop", "IntroSequenceDone" }, heard);
			Assert.Equal(1f, Time.timeScale);
		}

		[Fact]
		public void DeathOffersAReviveAndAForfeitedOneRestartsTheLayer()
		{
			var begun = new List<int>();
			MessageSystem.Register<BeginRun>(message => begun.Add(message.LayerIndex));
			Hear<LemmyDeath>();
			Hear<EnterPitStop>();
			SessionHandler.Instance.SaveGame.HasBeenInPitstop = true;
			BuildCamera();
			CampaignFlow flow = BuildLevel<CampaignFlow>();
			LemmyHealthLogic health = BuildHealth();
			DeathToRestartFlow death = flow.deathToRestartSequence;
			death.useRealDeltaTime = true;
			PlayMakerFSM reviveMenu = death.revivePanel.gameObject.AddComponent<PlayMakerFSM>();
			reviveMenu.AddState("Offer");
			reviveMenu.AddState("NoThanks", new ElvaRen.Framework.PlayMaker.ForfeitReviveMessageAction());
			reviveMenu.AddTransition("Offer", "NoThanks", "NoThanks");
			PlayMakerFSM deathMenu = death.deathPanel.gameObject.AddComponent<PlayMakerFSM>();
			var restarted = new Reached();
			deathMenu.AddState("Shown");
			deathMenu.AddState("Restart", new ElvaRen.Framework.PlayMaker.Actions.ResetSprintFlowAction(), new ElvaRen.Framework.PlayMaker.Actions.RestartSprintAction());
			deathMenu.AddState("Restarted", restarted);
			deathMenu.AddTransition("Shown", "Restart", "Restart");
			deathMenu.AddTransition("Restart", "FINISHED", "Restarted");
			Frames(3f);
			UIController.Instance.ClosePanel("PitStop");
			Frames(0.5f);
			Assert.Equal(new[] { 1 }, begun);

			// Lemmy is killed (the whole of Lemmy's kill sequence is the run's): its health waits in
			// limbo for the decision.
			health.isDead = true;
			MessageSystem.Send(new LemmyInLimbo());
			Frames(1f);
			Assert.True(death.revivePanel.IsOpen);
			reviveMenu.SendEvent("NoThanks");
			Frames(0.5f);
			Assert.Contains("LemmyDeath", heard);
			Assert.False(death.deathPanel.IsOpen);
			Frames(3f);
			Assert.True(death.deathPanel.IsOpen);

			deathMenu.SendEvent("Restart");
			Frames(0.5f);
			Assert.True(restarted.reached);
			Assert.Equal(new[] { 1, 1 }, begun);
			// The restart enters its start pit stop once.
			Assert.Equal(2, heard.Count(name => name == "EnterPitStop"));
			Assert.Equal(0, SessionHandler.GameSession.PitstopsThisRunCounter);
		}

		[Fact]
		public void DeathInTheTutorialGoesBackToTheTutorial()
		{
			Hear<LemmyDeath>();
			Hear<ElvaRen.Messages.Tentacles2Touch.SprintFlow.ResetSprintFlow>();
			Hear<ElvaRen.Messages.Tentacles2Touch.SprintFlow.StartSprintFlow>();
			SessionHandler.Instance.GameMode = GameMode.Campaign;
			BuildLemmy().gameObject.SetActive(true);
			BuildHealth().isDead = true;
			DeathToRestartFlow death = Build<DeathToRestartFlow>("DeathToRestartFlow", 2);
			death.gameObject.SetActive(true);
			Frames(0.1f);

			MessageSystem.Send(new StartFinishLevelSequence());
			Frames(0.5f);
			Assert.Equal(new[] { "LemmyDeath" }, heard);
			// The restart waits for the transition to cover the screen.
			Frames(2f);
			Assert.Equal(new[] { "LemmyDeath", "ResetSprintFlow", "StartSprintFlow" }, heard);
		}

		[Fact]
		public void ReachingThePitStopWithTheTiersEyesCompletesTheTier()
		{
			var reached = new List<int>();
			MessageSystem.Register<NewTierReached>(message => reached.Add(message.Tier.TierIndex));
			var layers = new List<int>();
			MessageSystem.Register<BeginLayer>(message => layers.Add(message.LayerIndex));
			SprintTier first = TweakableData.Instance.SprintTiers[0];
			Hear<EnterPitStop>();
			SaveGame save = SessionHandler.Instance.SaveGame;
			save.HasBeenInPitstop = true;
			BuildLevel<CampaignFlow>();
			Frames(3f);
			UIController.Instance.ClosePanel("PitStop");
			Frames(0.5f);

			MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.SessionMessages.AwardEyes(8));
			Assert.Equal(0.4f, SprintTier.CurrentTier.TierProgress, 3);
			MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.SessionMessages.AwardEyes(12));
			int coins = IdentityHandler.Vault.Coins;
			RunIntoPitStop("PitstopA");

			// The save has moved on; the completed tier is still shown until the pit stop announces the new one.
			Assert.Equal(new[] { 2 }, layers);
			Assert.Equal(1, save.ActiveTier);
			Assert.Equal(1, save.HighestTierReached);
			Assert.Same(first, SprintTier.CurrentTier);
			Frames(2f);
			Assert.Equal(new[] { 1 }, reached);
			Assert.Same(TweakableData.Instance.SprintTiers[1], SprintTier.CurrentTier);
			Assert.Equal(coins + 100, IdentityHandler.Vault.Coins);
			Frames(2f);
			Assert.True(GameObject.Find("PitStop").GetComponent<UICachedPanel>().IsOpen);
			// Pit stop A, once left, is not entered again.
			UIController.Instance.ClosePanel("PitStop");
			Frames(0.5f);
			RunIntoPitStop("PitstopA");
			Assert.Equal(2, heard.Count(name => name == "EnterPitStop"));
		}

		[Fact]
		public void CameraFollowsLemmyAndGivesWayToAControllerSetByAnAction()
		{
			TweakableData.Instance.Backtracking = new TweakableData.BacktrackingSettings { DampenTime = 0.1f, ReductionSpeed = 1f };
			Lemmy lemmy = BuildLemmy();
			lemmy.gameObject.transform.position = new Vector3(0f, 0f, 50f);
			var level = new GameObject("Level");
			level.SetActive(false);
			var path = new GameObject("Path").AddComponent<CurveNodePath>();
			CameraNode first = Node(path.transform, 0f), last = Node(path.transform, 200f);
			first.nextNode = last;
			first.followDistance = 20f;
			last.followDistance = 40f;
			first.Init();
			last.Init();
			path.Initialize(first);
			Set(level.AddComponent<CameraPathHandler>(), "defaultPath", path);
			level.AddComponent<LevelHandler>();
			level.SetActive(true);
			lemmy.gameObject.SetActive(true);
			MainCamera camera = Build<MainCamera>("MainCamera", 1);
			PathFollowCameraController follow = Build<PathFollowCameraController>("Follow");
			follow.cameraAngle = follow.transform;
			follow.rotateSmoothing = follow.positionSmoothing = 30f;
			follow.gameObject.SetActive(true);
			camera.defaultCamController = follow;
			camera.gameObject.SetActive(true);

			// Behind Lemmy by the follow distance its path point gives: a quarter of the way from 20 to 40.
			Frames(0.5f);
			Assert.Equal(new Vector3(0f, 0f, 25f), camera.transform.position);
			Assert.Equal(Vector3.forward, camera.transform.forward);
			// Out of the camera node's framing box, the shot turns.
			Lemmy.Instance.transform.position = new Vector3(40f, 0f, 50f);
			Frames(0.2f);
			Assert.True(camera.transform.forward.x < -0.1f, camera.transform.forward.ToString());
			Lemmy.Instance.transform.position = new Vector3(0f, 0f, 50f);
			Frames(0.2f);
			Assert.Equal(Vector3.forward, camera.transform.forward);

			var fixedShot = new GameObject("FixedShot").AddComponent<FixedCamController>();
			fixedShot.transform.position = new Vector3(0f, 30f, 60f);
			fixedShot.rotateSmoothing = fixedShot.positionSmoothing = 30f;
			var setShot = new GameObject("SetShot").AddComponent<ActionCameraSetController>();
			setShot.controller = fixedShot;
			var setDefault = new GameObject("SetDefault").AddComponent<ActionCameraSetDefault>();
			Frames(0.1f);
			setShot.Activate();
			// A section entered meanwhile asks for its own controller; the locked shot stays.
			MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.CameraMessages.SetCamController(follow));
			Frames(0.2f);
			Assert.Equal(new Vector3(0f, 30f, 60f), camera.transform.position);
			setDefault.Activate();
			Frames(0.2f);
			Assert.Equal(new Vector3(0f, 0f, 25f), camera.transform.position);

			// A disabled camera holds still while Lemmy moves on.
			MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.CameraMessages.DisableCamera());
			var further = new GameObject("Further");
			further.transform.position = new Vector3(0f, 0f, 100f);
			Lemmy.Instance.MoveTo(further.transform);
			Frames(0.2f);
			Assert.Equal(new Vector3(0f, 0f, 25f), camera.transform.position);
			MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.CameraMessages.EnableCamera());
			Frames(0.2f);
			Assert.Equal(new Vector3(0f, 0f, 70f), camera.transform.position);
		}

		/// <summary>
		/// A selector entry of the pit stop menu, with the button that picks it.
		/// </summary>
		static UIButton BuildSelector<T>(int tierIndex) where T : MonoBehaviour
		{
			T selector = Build<T>(typeof(T).Name, 1);
			Set(selector, "_tierIndex", tierIndex);
			selector.transform.parent = new GameObject("PitStopMenu").AddComponent<MessageEntity>().transform;
			var button = new GameObject("Button");
			button.transform.parent = selector.transform;
			UIButton click = button.AddComponent<UIButton>();
			selector.gameObject.SetActive(true);
			return click;
		}

		static SaveGame SavedGame()
		{
			new Lift.Infrastructure.SaveLoadObject(true).ReadJsonObject(SaveGameHelper.SAVESLOT, out SaveGame saved, out uint version);
			return saved;
		}

		[Fact]
		public void PitStopSelectorsSwitchTheGameModeForThisAndTheNextStart()
		{
			// The choice dialog, kept across levels: the player accepts every warning.
			var dialog = new GameObject("ChoiceDialog");
			UnityEngine.Object.DontDestroyOnLoad(dialog);
			MessageSystem.Register<ShowChoiceDialouge>(message => message.ChoiceBCallback(), dialog);
			TweakableData.Instance.EndlessTier.tierName = ElvaRen.Framework.Localization.LocalizedString.Empty;
			TweakableData.Instance.SprintTiers[0].tierName = ElvaRen.Framework.Localization.LocalizedString.Empty;
			SessionHandler.Instance.SaveGame.HasBeenInPitstop = true;
			BuildLevel<CampaignFlow>();
			Frames(3f);
			BuildSelector<EndlessSelectorEntry>(-1).SendMessage("OnClick");
			Assert.Equal(GameMode.EndlessRunner, SavedGame().LastPlayedGameMode);
			Frames(3f);
			Assert.Equal("Endless", Application.loadedLevelName);

			// From endless mode, a layer of the campaign leads back to the campaign, and the replay is recorded.
			BuildSelector<LayerSelectorEntry>(0).SendMessage("OnClick");
			Assert.Equal(GameMode.Campaign, SavedGame().LastPlayedGameMode);
			Assert.Equal(1, UnityEngine.Analytics.Analytics.Events.Single(e => e.Key == "Layer_Replay").Value["Layer"]);
			Frames(3f);
			Assert.Equal("Campaign", Application.loadedLevelName);
		}

		[Fact]
		public void PitStopIsLeftAndTheNextSprintLeadsToTheNextPitStop()
		{
			var entered = new List<string>();
			MessageSystem.Register<EnterPitStop>(message => entered.Add(message.PitStop.connectedSection.name));
			Hear<SprintLoadingInPitstopDone>();
			Hear<ExitPitStop>();
			Hear<SprintEnded>();
			BuildLevel<EndlessFlow>();
			Frames(3f);
			Assert.Equal(new[] { "StartRunPitstop" }, entered);
			Assert.Contains("SprintLoadingInPitstopDone", heard);
			// The sprint from the start pit stop to pit stop A, of the endless mode's first length.
			SprintData sprint = GameFlow.currentSprint;
			Assert.True(sprint.totalDuration >= TweakableData.Instance.endlessModeMinSprintLength, sprint.ToString());
			LevelSectionDatabase database = LevelSectionDatabase.Instance;
			List<LevelSectionDatabaseEntry> sections = sprint.entries.Select(id => database.activeSections.Single(entry => entry.sectionID == id)).ToList();
			sections.Insert(0, database.startRunPitstop);
			sections.Add(database.pitStopA);
			for (int i = 1; i < sections.Count; i++)
			{
				Assert.True(LevelSectionData.CheckConnectionAllowed(sections[i - 1], sections[i]), sprint.ToString());
			}

			// The player closes the pit stop menu, and Lemmy runs the sprint to the next pit stop.
			UIController.Instance.ClosePanel("PitStop");
			Frames(0.5f);
			Assert.Equal(new[] { "ExitPitStop" }, heard.Where(name => name != "SprintLoadingInPitstopDone"));
			Assert.Equal(1, GameFlow.PitstopExitCounter);
			MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.SessionMessages.AwardEyes(5));
			RunIntoPitStop("PitstopA");
			Assert.Equal(new[] { "StartRunPitstop", "PitstopA" }, entered);
			Assert.Contains("SprintEnded", heard);

			// The player quits in the pit stop: the game is saved for the next start.
			EngineLoop.Quit();
			Assert.Equal(5, SavedGame().Highscore);
		}
	}
}
