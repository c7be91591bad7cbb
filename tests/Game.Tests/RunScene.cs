using System.Reflection;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using UnityEngine;
using static ElvaRen.Messages.Tentacles2Touch.SessionMessages;

namespace Game.Tests
{
	/// <summary>
	/// The objects the run's scenes hold (the Lemmy, PoolManager and level scenes are not written),
	/// with the values those scenes give them. Prefabs the scenes point at are the test's own, under
	/// Resources/Run.
	/// </summary>
	static class RunScene
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static System.IO.StringWriter errors;

		/// <summary>
		/// A fresh world; the error log is kept for Exceptions.
		/// </summary>
		public static void Reset()
		{
			System.Console.SetError(errors = new System.IO.StringWriter());
			TestWorld.Reset();
			LemmyTouchInput.FlushDisableInputs();
			IdentityHandler.Vault.Reset();
			SessionHandler.SprintSession.Reset();
		}

		/// <summary>
		/// The exceptions the engine caught in the game's code since Reset.
		/// </summary>
		public static string Exceptions()
		{
			string log = errors.ToString();
			int at = log.IndexOf("Exception: ");
			return at < 0 ? "" : log.Substring(at);
		}

		/// <summary>
		/// Sets a serialized field, as the scene's data would.
		/// </summary>
		public static T Set<T>(this T target, string field, object value)
		{
			for (System.Type type = target.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo info = type.GetField(field, Fields | BindingFlags.DeclaredOnly);
				if (info != null)
				{
					info.SetValue(target, value);
					return target;
				}
			}
			throw new System.MissingFieldException(target.GetType().Name, field);
		}

		public static T Get<T>(this object target, string field)
		{
			for (System.Type type = target.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo info = type.GetField(field, Fields | BindingFlags.DeclaredOnly);
				if (info != null)
				{
					return (T)info.GetValue(target);
				}
			}
			throw new System.MissingFieldException(target.GetType().Name, field);
		}

		/// <summary>
		/// Sets the item effect prefab's base values of one kind (field _health, _bomb ...); the
		/// game reads them with the owned items' effects applied.
		/// </summary>
		public static void Settings<T>(string field, System.Action<T> values)
		{
			values(ItemEffectManager.Instance.Get<T>(field));
			typeof(ItemEffectManager).GetMethod("UpdateSettings", Fields).Invoke(ItemEffectManager.Instance, null);
		}

		/// <summary>
		/// Every message of the type sent from now on.
		/// </summary>
		public static System.Collections.Generic.List<T> Record<T>() where T : struct, Message
		{
			var sent = new System.Collections.Generic.List<T>();
			MessageSystem.Register<T>(sent.Add);
			return sent;
		}

		public static GameObject Child(GameObject parent, string name)
		{
			var child = new GameObject(name);
			child.transform.parent = parent.transform;
			child.transform.localPosition = Vector3.zero;
			return child;
		}

		/// <summary>
		/// The PoolManager scene: one pool named "Pool", which starts the game's pooling.
		/// </summary>
		public static void Pool()
		{
			var pool = new GameObject("Pool").AddComponent<SpawnPool>();
			typeof(PoolManager).GetMethod("Init", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { pool });
		}

		/// <summary>
		/// A straight path of three nodes, from one point to another, as a level section holds it.
		/// </summary>
		public static CurveNodePath Path(string name, Vector3 from, Vector3 to)
		{
			var pathObject = new GameObject(name);
			pathObject.SetActive(false);
			CurveNodePath path = pathObject.AddComponent<CurveNodePath>();
			CurveNode[] nodes = new CurveNode[3];
			for (int i = 0; i < nodes.Length; i++)
			{
				GameObject node = Child(pathObject, "Node" + i);
				node.transform.position = Vector3.Lerp(from, to, i / 2f);
				nodes[i] = node.AddComponent<CurveNode>();
				if (i > 0)
				{
					nodes[i - 1].nextNode = nodes[i];
				}
			}
			pathObject.SetActive(true);
			path.Initialize(nodes[0]);
			return path;
		}

		/// <summary>
		/// The level's main camera, looking along +z from 50 units behind the origin, and its path
		/// along +z.
		/// </summary>
		public static void Level()
		{
			var handler = new GameObject("CameraPathHandler");
			handler.SetActive(false);
			handler.AddComponent<CameraPathHandler>().Set("defaultPath", Path("MainPath", new Vector3(0f, 0f, -100f), new Vector3(0f, 0f, 100f)));
			handler.SetActive(true);

			var rig = new GameObject("MainCamera");
			rig.SetActive(false);
			rig.transform.position = new Vector3(0f, 0f, -50f);
			MainCamera camera = rig.AddComponent<MainCamera>();
			foreach (string field in new[] { "_gameplayInputCam", "_gameplayRenderCam", "_inPitstopBackCam", "_inPitstopCamera" })
			{
				camera.Set(field, Child(rig, field).AddComponent<Camera>());
			}
			camera.camShake = rig.AddComponent<ShakeObject>();
			camera.defaultCamController = rig.AddComponent<BaseCameraController>();
			rig.SetActive(true);
		}

		/// <summary>
		/// The HUD's part of the run: the UI camera and the places blings fly to.
		/// </summary>
		public static void Hud()
		{
			foreach (string camera in new[] { "UIInputCamera", "UIRenderCamera", "UIRenderCameraFront" })
			{
				var uiCamera = new GameObject(camera) { tag = camera };
				uiCamera.AddComponent<Camera>();
				uiCamera.AddComponent<UICamera>();
			}
			// The controller finds them by their tags on its next frame.
			MonoRSCSingleton<UIController, UIController.Creator>.Create();
			EngineLoop.Frame(0.02f);
			foreach (UIBlingPosition.BlingPositionID id in new[] { UIBlingPosition.BlingPositionID.HealthHUDLastHeart, UIBlingPosition.BlingPositionID.HUDCoinPosition })
			{
				var position = new GameObject(id.ToString());
				position.SetActive(false);
				position.AddComponent<UIBlingPosition>().blingPositionID = id;
				position.SetActive(true);
			}
		}

		static UIBlingData Bling(UIBlingPosition.BlingPositionID from, UIBlingPosition.BlingPositionID to)
		{
			return new UIBlingData { blingPrefab = Resources.Load<UIBling>("Gameplay/RSC_CoinBling"), startPositionID = from, endPositionID = to };
		}

		/// <summary>
		/// The Lemmy scene: Lemmy with his tentacles, health, powers and input, on the level's
		/// path; the pool, the level and the HUD come first.
		/// </summary>
		public static Lemmy Lemmy()
		{
			var lemmy = new GameObject("Lemmy");
			lemmy.SetActive(false);
			lemmy.AddComponent<Rigidbody>();
			lemmy.AddComponent<SphereCollider>();
			Lemmy component = lemmy.AddComponent<Lemmy>();
			component.positionOnMainPath = lemmy.AddComponent<PositionOnMainPath>();
			UIBlingPosition body = Child(lemmy, "BlingPosition").AddComponent<UIBlingPosition>();
			body.blingPositionID = UIBlingPosition.BlingPositionID.LemmyBody;
			body.ScreenSpaceCamera = UIBlingPosition.ScreenSpaceCameras.GameplayCam;
			lemmy.AddComponent<LemmyVanityItemsHandler>();

			LemmyTentacleLogic tentacles = lemmy.AddComponent<LemmyTentacleLogic>();
			tentacles.body = Child(lemmy, "Body");
			tentacles.clawRoot = Child(lemmy, "ClawRoot");
			tentacles.eyeEndLocation = Child(lemmy, "EyeEnd").transform;
			tentacles.eyeEndLocation.localPosition = Vector3.forward;
			tentacles.chewLocation = Child(lemmy, "Chew").transform;
			tentacles.clawTentaclePrefab = Resources.Load<Tentacle>("Vanity/Tentacle_00_Prefab");
			component.Set("m_tentacleLogic", tentacles);

			LemmyHealthLogic health = lemmy.AddComponent<LemmyHealthLogic>();
			component.healthLogic = health;
			health.lemmyDamageSequence = lemmy.AddComponent<LemmyDamageSequence>();
			health.deathRippleEffect = Child(lemmy, "DeathRipple").AddComponent<BombRippleEffect>();
			health.heartUIBling = Bling(UIBlingPosition.BlingPositionID.LemmyBody, UIBlingPosition.BlingPositionID.HealthHUDLastHeart);
			health.fullHeartUIBling = Bling(UIBlingPosition.BlingPositionID.LemmyBody, UIBlingPosition.BlingPositionID.HealthHUDLastHeart);

			LemmyPowers powers = lemmy.AddComponent<LemmyPowers>();
			powers.Set("bombPrefab", Resources.Load<LemmyPowerBomb>("Run/PowerBomb"));
			powers.Set("shieldPrefab", Resources.Load<LemmyPowerShield>("Run/PowerShield"));
			powers.Set("autoClawPrefab", Resources.Load<LemmyPowerAutoClaw>("Run/PowerAutoClaw"));
			lemmy.AddComponent<LemmyTouchInput>().Set("tentacleLogic", tentacles);
			Child(lemmy, "Model").AddComponent<Animator>();
			LemmyRespawnSequence respawn = lemmy.AddComponent<LemmyRespawnSequence>();
			respawn.tentacleLogic = tentacles;
			respawn.healthLogic = health;
			respawn.animator = lemmy.AddComponent<LemmyAnimator>();
			respawn.spawnTrailsPrefab = Resources.Load<Transform>("Run/SpawnTrails");
			lemmy.SetActive(true);
			return component;
		}

		/// <summary>
		/// The level flow's start of a sprint: Lemmy spawns at a checkpoint at the origin, seen
		/// from 50 units behind, and input is let through once his claw is out.
		/// </summary>
		public static void Spawn()
		{
			CheckPoint checkPoint = new GameObject("CheckPoint").AddComponent<CheckPoint>();
			checkPoint.SpawnCamera = Child(checkPoint.gameObject, "SpawnCamera").AddComponent<Camera>();
			checkPoint.SpawnCamera.transform.localPosition = new Vector3(0f, 0f, -50f);
			MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.LemmyMessages.SpawnLemmyImmediate(checkPoint));
			for (int i = 0; i < 150; i++)
			{
				EngineLoop.Frame(0.02f);
			}
			MessageSystem.Send(new ElvaRen.Messages.Tentacles2Touch.LevelMessages.SprintIsReady());
		}
	}
}
