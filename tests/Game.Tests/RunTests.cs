using ElvaRen.Framework;
using UnityEngine;
using Xunit;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;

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
			return lemmy;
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
