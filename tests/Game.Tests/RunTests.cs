using System.Reflection;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using UnityEngine;
using Xunit;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using static ElvaRen.Messages.Tentacles2Touch.EnemyMessages;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;
using static ElvaRen.Messages.Tentacles2Touch.PowerMessages;

namespace Game.Tests
{
	/// <summary>
	/// A run, as the Lemmy, PoolManager and level scenes set it up (RunScene).
	/// </summary>
	public class RunTests : System.IDisposable
	{
		public RunTests()
		{
			RunScene.Reset();
		}

		public void Dispose()
		{
			string exceptions = RunScene.Exceptions();
			Assert.True(exceptions.Length == 0, exceptions);
		}

		static Lemmy StartRun()
		{
			RunScene.Pool();
			RunScene.Level();
			RunScene.Hud();
			Lemmy lemmy = RunScene.Lemmy();
			EngineLoop.Frame(0.02f);
			RunScene.Spawn();
			return lemmy;
		}

		static void Run(float seconds)
		{
			for (float time = 0f; time < seconds; time += 0.02f)
			{
				EngineLoop.Frame(0.02f);
			}
		}

		static void Click(Lemmy lemmy)
		{
			// The engine reports the click to LemmyTouchInput's handler (the input stand-in holds
			// no clicks): the pointer at the screen's corner, down and left of Lemmy.
			typeof(LemmyTouchInput).GetMethod("AnalyzeTouchForShootInput", BindingFlags.Instance | BindingFlags.NonPublic, new[] { typeof(MouseTouchWrapper) })
				.Invoke(lemmy.GetComponent<LemmyTouchInput>(), new object[] { new MouseTouchWrapper(0) });
		}

		/// <summary>
		/// The claw is sent at the eye, as a click on it would.
		/// </summary>
		static void Rip(Lemmy lemmy, Transform eye)
		{
			Assert.True(lemmy.TentacleLogic.GetAvailableClaw().ShootForTarget(eye.GetComponent<InputTarget>(), TweakableData.Instance.shootAtTargetDuration));
			Run(0.5f);
		}

		static GameObject FlyBurst(Vector3 position)
		{
			return (GameObject)Object.Instantiate(Resources.Load("Run/FlyBurst"), position, Quaternion.LookRotation(-position));
		}

		/// <summary>
		/// The boss's animator plays the state out and moves on (the animator stand-in runs no
		/// controller).
		/// </summary>
		static void Animate(TankBoss boss, string state)
		{
			boss.animator.Play(Animator.StringToHash(state));
			EngineLoop.Frame(0.02f);
		}

		/// <summary>
		/// An action beside the condition that shows a hidden object.
		/// </summary>
		static GameObject Reward(BaseCondition condition)
		{
			var shown = new GameObject("Reward");
			shown.SetActive(false);
			condition.gameObject.AddComponent<EnableGameObjectAction>().gameObjects = new[] { shown };
			return shown;
		}

		/// <summary>
		/// Tells whatever a tentacle let go of.
		/// </summary>
		class Wall : MonoBehaviour
		{
			public int Releases;

			void OnTentacleDisconnect(TentacleTip tip)
			{
				Releases++;
			}
		}

		[Fact]
		public void AClickShootsATentacleThatConnectsPullsLemmyAndLetsGo()
		{
			Lemmy lemmy = StartRun();
			var shots = RunScene.Record<OnLemmyShoot>();
			var connections = RunScene.Record<TentacleConnected>();
			Click(lemmy);
			TentacleTip tip = System.Array.Find((TentacleTip[])Object.FindObjectsOfType(typeof(TentacleTip)), t => t.isShooting);
			Assert.Single(shots);
			Vector3 flight = tip.GetComponent<Rigidbody>().velocity;
			Assert.True(flight.x < 0 && flight.y < 0 && flight.z > 0, flight.ToString());

			// Its line cast meets a wall ahead.
			var wall = new GameObject("Wall").AddComponent<Wall>();
			wall.transform.position = flight.normalized * 30f;
			tip.Connect(wall.gameObject, wall.transform.position, -flight.normalized);
			Assert.True(tip.isConnected);
			Assert.Single(connections);
			EngineLoop.Frame(0.02f);
			Vector3 pull = lemmy.GetComponent<Rigidbody>().velocity;
			Assert.True(Vector3.Angle(pull, flight) < 1f, pull.ToString());

			// Carried off beyond the tentacle's reach, it lets go.
			lemmy.transform.position = wall.transform.position - flight.normalized * 150f;
			EngineLoop.Frame(0.02f);
			Assert.True(tip.isAvailable);
			Assert.Equal(1, wall.Releases);
		}

		[Fact]
		public void LemmyIsHurtThroughHisFiltersHealsAndDiesAtZeroHealth()
		{
			RunScene.Settings<HealthSettings>("_health", health => health.MaxLife = 2);
			Lemmy lemmy = StartRun();
			LemmyHealthLogic health = lemmy.healthLogic;
			var damages = RunScene.Record<LemmyDamage>();
			var limbo = RunScene.Record<LemmyInLimbo>();
			var deaths = RunScene.Record<LemmyDeath>();
			DamageArea spikes = new GameObject("Spikes").AddComponent<DamageArea>();

			// On the way into a pit stop he can't be hurt; leaving it he can.
			MessageSystem.Send(new StartPitStopApproach());
			spikes.SendMessage("OnTriggerEnter", lemmy.collider);
			Assert.Equal(2f, health.Health);
			Assert.Equal(0f, damages[0].Damage.damage);
			MessageSystem.Send(new ExitPitStop());
			Transform shaken = MainCamera.Instance.camShake.transform;
			Quaternion pose = shaken.localRotation;
			spikes.SendMessage("OnTriggerEnter", lemmy.collider);
			Assert.Equal(1f, health.Health);
			// The hit shakes the camera, which then comes back to its pose.
			Run(1f);
			Assert.Equal(pose, shaken.localRotation);

			// The shield's filter swallows one whole hit.
			MessageSystem.Send(new AddLemmyDamageFilter(new SoakFilter(1, 10f)));
			spikes.SendMessage("OnTriggerEnter", lemmy.collider);
			Assert.Equal(1f, health.Health);

			HealthPickup heart = new GameObject("Heart").AddComponent<HealthPickup>();
			heart.HealingAmount = 0.5f;
			heart.SendMessage("OnPickup");
			Assert.Equal(1.5f, health.Health);

			spikes.SendMessage("OnTriggerEnter", lemmy.collider);
			Assert.Empty(limbo);
			spikes.SendMessage("OnTriggerEnter", lemmy.collider);
			Assert.True(health.isDead);
			Assert.Single(limbo);
			Assert.Empty(deaths);
			health.DeathIsFinal();
			Assert.Single(deaths);
		}

		[Fact]
		public void EachPowerSpendsItsAmmoActsAndEnds()
		{
			RunScene.Settings<HealthSettings>("_health", health => health.MaxLife = 3);
			RunScene.Settings<PowerShieldSettings>("_shield", shield => { shield.hits = 2; shield.duration = 3f; shield.cooldownDuration = 5f; });
			RunScene.Settings<PowerBombSettings>("_bomb", bomb => { bomb.killRange = 50f; bomb.clearRange = 50f; bomb.cooldownDuration = 5f; });
			RunScene.Settings<BezerkSettings>("_bezerk", bezerk => { bezerk.range = 60f; bezerk.ripsPerSecond = 2f; bezerk.duration = 2f; bezerk.cooldownDuration = 5f; });
			Lemmy lemmy = StartRun();
			// One of each is bought, and their swipe tutorials have been shown.
			foreach (ItemTypePowerResource power in new[] { ItemLibrary.Instance.shieldResource, ItemLibrary.Instance.bombResource, ItemLibrary.Instance.bezerkResource })
			{
				IdentityHandler.Vault.Give(power.BrainCloudKey, 1, true);
			}
			SaveGame save = SessionHandler.Instance.SaveGame;
			save.ShieldTutorialShown = save.BombTutorialShown = save.BezerkTutorialShown = true;
			var shieldEnds = RunScene.Record<ShieldDeactivated>();
			var blasts = RunScene.Record<BombRoundoff>();
			var bezerkEnds = RunScene.Record<BezerkDeactivated>();
			var deaths = RunScene.Record<EnemyDeath>();
			FlyBurst(new Vector3(0f, 0f, 40f));

			// The shield swallows the shooter's bullet, then runs out.
			Assert.True(LemmyPowers.UseShield());
			Assert.False(LemmyPowers.UseBomb());
			Run(2f);
			Assert.Equal(3f, lemmy.healthLogic.Health);
			Assert.Equal(1, LemmyPowers.Instance.shield.HitsLeft);
			Run(1.5f);
			Assert.Single(shieldEnds);
			Assert.Equal(0, IdentityHandler.Vault.Count("Power_Shield"));

			// Once the others' cooldown is over, the bomb blows up the shooter and time runs again.
			Run(5f);
			Assert.True(LemmyPowers.UseBomb());
			Assert.False(LemmyPowers.UseBomb());
			Run(0.5f);
			Assert.Equal(1, blasts[0].DeathCount);
			Assert.Equal(BaseEnemy.EnemyDeathReason.powerBomb, deaths[0].Enemy.DeathReason);
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(0, IdentityHandler.Vault.Count("Power_Bomb"));

			// Bezerk's claws rip the eye of an enemy in range on their own, until its time is up.
			Run(5f);
			FlyBurst(new Vector3(0f, 0f, 30f));
			Assert.True(LemmyPowers.UseBezerk());
			Run(1f);
			Assert.Equal(2, deaths.Count);
			Assert.Equal(BaseEnemy.EnemyDeathReason.eyeRip, deaths[1].Enemy.DeathReason);
			Run(1.5f);
			Assert.Single(bezerkEnds);
			Assert.False(LemmyPowers.Instance.autoClaw.IsActive);
			Assert.Equal(0, IdentityHandler.Vault.Count("Power_Bezerk"));
		}

		[Fact]
		public void AFlyBurstShootsLemmyAndDiesOfItsRippedEye()
		{
			RunScene.Settings<HealthSettings>("_health", health => health.MaxLife = 3);
			RunScene.Settings<ClawSettings>("_claw", claw => claw.extraRange = 10f);
			Lemmy lemmy = StartRun();
			SpawnPool pool = PoolManager.generalPool;
			var deaths = RunScene.Record<EnemyDeath>();
			// Where a click at the screen's corner lands, 21 units in front of the camera.
			Vector3 corner = MainCamera.Instance.InputCam.ScreenToWorldPoint(new Vector3(0f, 0f, 21f));
			GameObject enemy = FlyBurst(corner);
			enemy.transform.Find("Eyes/Eye").localPosition = Vector3.zero;

			// Its cannon's bullet flies to Lemmy, hurts him and goes back to the pool.
			Run(2f);
			Assert.Equal(2f, lemmy.healthLogic.Health);
			Assert.Empty(BaseBullet.ActiveBullets);
			Assert.Contains(pool.prefabPools, p => p.prefab.name == "Bullet" && p.despawned.Count == 1);

			// A click on its eye sends the claw, which rips it out: the enemy dies and explodes.
			Click(lemmy);
			Run(0.5f);
			Assert.Single(deaths);
			Assert.Equal(BaseEnemy.EnemyDeathReason.eyeRip, deaths[0].Enemy.DeathReason);
			Assert.Equal(1, SessionHandler.GameSession.RippedEyes);
			Run(1f);
			Assert.False(enemy);
			Assert.Contains(pool.prefabPools, p => p.prefab.name == "Explosion");
			Assert.True(lemmy.healthLogic.Health > 2f);
		}

		[Fact]
		public void TheTankBossGoesThroughItsStages()
		{
			RunScene.Settings<HealthSettings>("_health", health => health.MaxLife = 20);
			RunScene.Settings<ClawSettings>("_claw", claw => claw.extraRange = 100f);
			Lemmy lemmy = StartRun();
			var deaths = RunScene.Record<EnemyDeath>();
			var section = (GameObject)Object.Instantiate(Resources.Load("Run/BossSection"), new Vector3(0f, 0f, 100f), Quaternion.identity);
			TankBoss boss = section.GetComponentInChildren<TankBoss>();
			EngineLoop.Frame(0.02f);
			Assert.Equal("jump", boss.currentState.name);

			// It lands, and its pushback wave shoves Lemmy away.
			Animate(boss, "Base Layer.land");
			Assert.Equal("pushback", boss.currentState.name);
			Run(1f);
			Assert.True(lemmy.GetComponent<Rigidbody>().velocity.z < 0f);
			Run(2f);
			Assert.Equal("chargeup", boss.currentState.name);
			Run(2f);
			Assert.Equal("beam", boss.currentState.name);

			// An eye lost in the beam hurts it; after the next jump it fires its spiral.
			Rip(lemmy, boss.transform.Find("Eye1/Eye"));
			Assert.Equal("hurt", boss.currentState.name);
			Animate(boss, "hurt");
			Animate(boss, "Base Layer.jump");
			Assert.Equal("jump", boss.currentState.name);
			Animate(boss, "Base Layer.land");
			Run(3f);
			Assert.Equal("spiral", boss.currentState.name);
			Run(1f);
			Assert.NotEmpty(BaseBullet.ActiveBullets);

			// An eye lost in the spiral takes it to its next stage; its bullets turn into score.
			Rip(lemmy, boss.transform.Find("Eye2/Eye"));
			Assert.Equal(TankBoss.BossStage.Stage2, boss.Get<TankBoss.BossStage>("currentBossStage"));
			Assert.Empty(BaseBullet.ActiveBullets);
			Assert.NotEmpty(Object.FindObjectsOfType(typeof(PoppingPickup)));
			Animate(boss, "hurt");
			Animate(boss, "Base Layer.jump");
			Animate(boss, "Base Layer.land");
			Run(5.5f);
			Assert.Equal("beam", boss.currentState.name);

			// A beam that runs its time out is followed by a spiral too.
			Animate(boss, "Base Layer.jump");
			Run(3.1f);
			Assert.Equal("jump", boss.currentState.name);
			Animate(boss, "Base Layer.land");
			Run(3f);
			Assert.Equal("spiral", boss.currentState.name);

			// The last eye kills it.
			Rip(lemmy, boss.transform.Find("Eye3/Eye"));
			Assert.Equal("death", boss.currentState.name);
			Assert.False(boss.TankBossCollider.enabled);
			Assert.Same(boss.GetComponent<BaseEnemy>(), Assert.Single(deaths).Enemy);
		}

		[Fact]
		public void CoinsAndPickupsAreCollectedAndTheMultiplierRisesAndDrops()
		{
			RunScene.Settings<HealthSettings>("_health", health => health.MaxLife = 3);
			Lemmy lemmy = StartRun();
			ScoreMultiplierHandler multiplier = ScoreMultiplierHandler.Instance;
			Assert.Equal(1f, multiplier.scoreMultiplier);

			// Twelve coins burst out near Lemmy and fly to him; an egg lies in his way.
			for (int i = 0; i < 12; i++)
			{
				PickupSpawningHandler.SpawnFlyToLemmyScorePickup(lemmy.transform.position + Vector3.up * 20f, Quaternion.identity);
			}
			Object.Instantiate(Resources.Load("Run/EggPickup"), lemmy.transform.position + Vector3.forward * 5f, Quaternion.identity);
			Run(2f);
			Assert.Equal(12, SessionHandler.SprintSession.Gold);
			Assert.Equal(2f, multiplier.scoreMultiplier);

			// Without coins the multiplier runs down after its safe time.
			Run(2f);
			Assert.Equal(1f, multiplier.scoreMultiplier);

			// A hit drops it at once.
			for (int i = 0; i < 12; i++)
			{
				PickupSpawningHandler.SpawnFlyToLemmyScorePickup(lemmy.transform.position + Vector3.up * 20f, Quaternion.identity);
			}
			Run(1.5f);
			Assert.Equal(2f, multiplier.scoreMultiplier);
			new GameObject("Spikes").AddComponent<DamageArea>().SendMessage("OnTriggerEnter", lemmy.collider);
			Assert.Equal(1f, multiplier.scoreMultiplier);

			// Before the pit stop, what was picked up goes to the vault.
			Run(1f);
			SessionHandler.Instance.BeforePrePitstop();
			Assert.Equal(24, IdentityHandler.Vault.Coins);
			Assert.Equal(1, IdentityHandler.Vault.Count("Egg_1"));
		}

		[Fact]
		public void LevelConditionsFireTheirActions()
		{
			Lemmy lemmy = StartRun();
			var gate = new GameObject("Gate");
			gate.AddComponent<BoxCollider>();
			GameObject passed = Reward(gate.AddComponent<LemmyEnterTriggerCondition>());
			GameObject enemy = FlyBurst(new Vector3(0f, 0f, 30f));
			GameObject killed = Reward(enemy.AddComponent<OnCreatureKilledCondition>());
			var section = new GameObject("Section");
			GameObject entered = Reward(RunScene.Child(section, "Script").AddComponent<OnSectionEnterCondition>());
			EngineLoop.Frame(0.02f);
			Assert.False(passed.activeSelf || killed.activeSelf || entered.activeSelf);

			// The engine tells Lemmy he entered the gate's trigger.
			lemmy.SendMessage("OnTriggerEnter", gate.GetComponent<Collider>());
			EngineLoop.Frame(0.02f);
			Assert.True(passed.activeSelf);
			Rip(lemmy, enemy.transform.Find("Eyes/Eye"));
			Assert.True(killed.activeSelf);
			// What a level section tells its objects when Lemmy reaches it.
			section.BroadcastMessage("OnSectionEnter", SendMessageOptions.DontRequireReceiver);
			EngineLoop.Frame(0.02f);
			Assert.True(entered.activeSelf);
		}

		[Fact]
		public void AForceFieldSwitchedOnPushesLemmyAlongItsPath()
		{
			Lemmy lemmy = StartRun();
			Rigidbody body = lemmy.GetComponent<Rigidbody>();
			CurveForceField field = new GameObject("Current").AddComponent<CurveForceField>();
			field.path = RunScene.Path("CurrentPath", new Vector3(-40f, 5f, 0f), new Vector3(60f, 5f, 0f));
			var script = new GameObject("Script");
			script.AddComponent<OnSectionEnterCondition>();
			ControlForceFieldAction start = script.AddComponent<ControlForceFieldAction>();
			start.startOrStop = ControlForceFieldAction.StartOrStop.Start;
			start.curveForceFields = new[] { field };
			Run(0.1f);
			Assert.Equal(Vector3.zero, body.velocity);

			script.BroadcastMessage("OnSectionEnter", SendMessageOptions.DontRequireReceiver);
			Run(0.1f);
			Assert.True(body.velocity.x > 0f && Vector3.Angle(body.velocity, Vector3.right) < 1f, body.velocity.ToString());

			// Out of its reach, nothing pushes him.
			body.velocity = Vector3.zero;
			lemmy.transform.position = new Vector3(0f, 50f, 0f);
			Run(0.1f);
			Assert.Equal(Vector3.zero, body.velocity);
		}
	}
}
