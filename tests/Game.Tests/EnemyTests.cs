/*
 * Checks that an enemy killed by a bomb gets the bomb as its death reason and counts toward a
 * kill-with-bomb challenge, while one killed by exploding its eyes does not. CreateEnemy builds
 * each enemy as a body, an eye container and its eyes before BaseEnemy is added. After each step
 * the engine advances one frame, and then the test checks the active creature count and the
 * challenge.
 */
using ElvaRen.Framework;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class EnemyTests
	{
		/// <summary>
		/// The behaviour script an enemy's eye containers report to (the real ones need Lemmy and an
		/// animator); like them it hears of each lost eye.
		/// </summary>
		class Body : FSMMonoBehaviour
		{
			void OnEyeContainerEyeLoss(EnemyEyeContainer container)
			{
			}
		}

		/// <summary>
		/// xUnit makes a new instance for each test, so every test begins from a reset world.
		/// </summary>
		public EnemyTests()
		{
			TestWorld.Reset();
		}

		/// <summary>
		/// BaseEnemy is added last, once the eye hierarchy exists, and connectedType is set only
		/// after AddComponent returns.
		/// </summary>
		static BaseEnemy CreateEnemy(EnemyType type, int eyeCount)
		{
			var enemy = new GameObject("Enemy");
			enemy.AddComponent<Body>();
			var eyes = new GameObject("Eyes");
			eyes.transform.parent = enemy.transform;
			var container = eyes.AddComponent<EnemyEyeContainer>();
			for (int i = 0; i < eyeCount; i++)
			{
				var eye = new GameObject("Eye").AddComponent<EnemyEye>();
				eye.transform.parent = eyes.transform;
				container.eyes.Add(eye);
			}
			BaseEnemy baseEnemy = enemy.AddComponent<BaseEnemy>();
			baseEnemy.connectedType = type;
			return baseEnemy;
		}

		[Fact]
		public void BombedEnemyDiesOfTheBombAndCountsForTheBombChallenge()
		{
			var type = ScriptableObject.CreateInstance<EnemyType>();
			var challenge = new GameObject("Challenge").AddComponent<ChallengeGlobalKillWithBomb>();
			challenge.enemyType = type;
			challenge.maxProgress = 2;
			BaseEnemy other = CreateEnemy(ScriptableObject.CreateInstance<EnemyType>(), 1);
			BaseEnemy first = CreateEnemy(type, 2);
			BaseEnemy second = CreateEnemy(type, 1);
			// The count is read after a frame: one enemy of another type plus two of the
			// challenge's type gives 3.
			EngineLoop.Frame(0.02f);
			Assert.Equal(3, BaseEnemy.ActiveCreatureCount);

			// Explode on the enemy built with two eyes is expected to return 2.
			Assert.Equal(2, ((IBombTarget)first).Explode());
			((IBombTarget)other).Explode();
			EngineLoop.Frame(0.02f);
			Assert.Equal(BaseEnemy.EnemyDeathReason.powerBomb, first.DeathReason);
			// Only second is left, since first and other both died of the bomb. The challenge,
			// whose maxProgress is 2, has had just one bomb kill of its type.
			Assert.Equal(1, BaseEnemy.ActiveCreatureCount);
			Assert.False(challenge.IsCompleted);

			// The shield's spikes kill too, but not with the bomb.
			second.ExplodeAllEyes();
			EngineLoop.Frame(0.02f);
			Assert.Equal(BaseEnemy.EnemyDeathReason.powerShield, second.DeathReason);
			Assert.Equal(0, BaseEnemy.ActiveCreatureCount);
			Assert.False(challenge.IsCompleted);

			((IBombTarget)CreateEnemy(type, 1)).Explode();
			EngineLoop.Frame(0.02f);
			Assert.True(challenge.IsCompleted);
		}
	}
}
