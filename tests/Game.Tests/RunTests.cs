using System.Reflection;
using ElvaRen.Framework;
using UnityEngine;
using Xunit;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;
using static ElvaRen.Messages.Tentacles2Touch.LevelMessages;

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
			// The engine reports the click to LemmyTouchInput's handler (the input stand-in holds
			// no clicks): the pointer at the screen's corner, down and left of Lemmy.
			typeof(LemmyTouchInput).GetMethod("AnalyzeTouchForShootInput", BindingFlags.Instance | BindingFlags.NonPublic, new[] { typeof(MouseTouchWrapper) })
				.Invoke(lemmy.GetComponent<LemmyTouchInput>(), new object[] { new MouseTouchWrapper(0) });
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

			MessageSystem.Send(new MakeLemmyInvincible(0.5f));
			spikes.SendMessage("OnTriggerEnter", lemmy.collider);
			Assert.Equal(2f, health.Health);
			Assert.Equal(0f, damages[0].Damage.damage);
			for (int i = 0; i < 30; i++)
			{
				EngineLoop.Frame(0.02f);
			}
			spikes.SendMessage("OnTriggerEnter", lemmy.collider);
			Assert.Equal(1f, health.Health);

			// The shield's filter swallows one whole hit.
			MessageSystem.Send(new AddLemmyDamageFilter(new SoakFilter(1, 10f)));
			spikes.SendMessage("OnTriggerEnter", lemmy.collider);
			Assert.Equal(1f, health.Health);

			new GameObject("Heart").AddComponent<HealthPickup>().HealingAmount = 0.5f;
			GameObject.Find("Heart").SendMessage("OnPickup");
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
	}
}
