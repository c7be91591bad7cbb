/*
 * Checks that challenges count game events, are marked completed and pay when the pit stop's queue
 * shows the next challenge. It also checks that they survive a save and reload, and that a
 * single-run challenge restarts its progress when Lemmy dies. Enemy builds a one-eyed BaseEnemy,
 * and Rip and Explode produce the kills. PitStopQueue fills the queue's panel and widget fields by
 * reflection so StartPrePitstopMessages can run. CashIn starts that queue and steps frames until
 * it calls back.
 */
using System;
using System.Reflection;
using ElvaRen.Framework;
using ElvaRen.Tentacles2Touch;
using UnityEngine;
using Xunit;
using static ElvaRen.Messages.Tentacles2Touch.LemmyMessages;

namespace Game.Tests
{
	public class ChallengeTests
	{
		/// <summary>
		/// The behaviour script an enemy's eye containers report to.
		/// </summary>
		class Body : FSMMonoBehaviour
		{
		}

		public ChallengeTests()
		{
			TestWorld.Reset();
		}

		/// <summary>
		/// A one-eyed enemy of the type, with the given behaviours beside its body.
		/// </summary>
		internal static BaseEnemy Enemy(EnemyType type, params Type[] behaviours)
		{
			// BaseEnemy is added last, after the body and the eye hierarchy exist, and its type is
			// set after AddComponent returns.
			var enemy = new GameObject("Enemy", behaviours);
			enemy.AddComponent<Body>();
			var eyes = new GameObject("Eyes");
			eyes.transform.parent = enemy.transform;
			var container = eyes.AddComponent<EnemyEyeContainer>();
			var eye = new GameObject("Eye").AddComponent<EnemyEye>();
			eye.transform.parent = eyes.transform;
			// The eye is put in the container's list as well as made a child of it.
			container.eyes.Add(eye);
			BaseEnemy baseEnemy = enemy.AddComponent<BaseEnemy>();
			baseEnemy.connectedType = type;
			return baseEnemy;
		}

		/// <summary>
		/// A tentacle rips the enemy's eye out.
		/// </summary>
		internal static void Rip(BaseEnemy enemy)
		{
			// SendMessage calls OnRipEye on the eye object's components with a null argument, as a
			// tentacle's rip would.
			enemy.GetComponentInChildren<EnemyEye>().SendMessage("OnRipEye", null);
		}

		/// <summary>
		/// The pit stop's message queue as its scene holds it: a panel for each kind of message; the
		/// new challenge's widget shows its reward.
		/// </summary>
		static PrePitstopInfoQueue PitStopQueue(out UILabel newChallengeReward)
		{
			var queue = new GameObject("PrePitstopInfoQueue").AddComponent<PrePitstopInfoQueue>();
			// Each private instance field of type AnimatedPanel or ChallengeWidget gets a new
			// object named after the field. Fields of other types stay unset.
			foreach (FieldInfo field in typeof(PrePitstopInfoQueue).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
			{
				if (field.FieldType == typeof(AnimatedPanel))
				{
					var panel = new GameObject(field.Name).AddComponent<AnimatedPanel>();
					field.SetValue(queue, panel);
				}
				else if (field.FieldType == typeof(ChallengeWidget))
				{
					var widget = new GameObject(field.Name).AddComponent<ChallengeWidget>();
					widget.rewardLabel = new GameObject("Reward").AddComponent<UILabel>();
					field.SetValue(queue, widget);
				}
			}
			// _newChallengeWidget must be one of the ChallengeWidget fields filled above;
			// otherwise GetField returns null and this line throws.
			newChallengeReward = ((ChallengeWidget)typeof(PrePitstopInfoQueue).GetField("_newChallengeWidget", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(queue)).rewardLabel;
			return queue;
		}

		static void CashIn(PrePitstopInfoQueue queue)
		{
			bool done = false;
			queue.StartPrePitstopMessages(() => done = true);
			// At most ten 0.02 s frames; if the queue has not called back by then, the assert
			// fails instead of waiting forever.
			for (int i = 0; i < 10 && !done; i++)
			{
				EngineLoop.Frame(0.02f);
			}
			Assert.True(done);
		}

		/// <summary>
		/// Three bomb kills complete Global_KillWithBomb_1. The pit stop pays its 100 one frame
		/// after the queue starts and shows Global_ReachTier_2 with its +250. Three rips complete
		/// SingleRun_KillEnemy_1, which pays another 100 and leads to SingleRun_UseBomb_1. A reload
		/// from the local save sees both.
		/// </summary>
		[Fact]
		public void CompletedChallengesPayWhenTheNextIsShownWhichIsSaved()
		{
			SessionHandler session = MonoSingleton<SessionHandler>.Instance;
			MonoSingleton<IdentityHandler>.Create();
			IdentityHandler.Vault.LoadTransactions(null);
			UILabel newChallengeReward;
			PrePitstopInfoQueue queue = PitStopQueue(out newChallengeReward);

			// A global challenge counts kills by the bomb.
			ChallengeHandler.Instance.StartOrGetChallenge("Global_KillWithBomb_1");
			EngineLoop.Frame(0.02f);
			for (int i = 0; i < 3; i++)
			{
				Assert.Empty(session.SaveGame.completedChallenges);
				((IBombTarget)Enemy(null)).Explode();
				EngineLoop.Frame(0.02f);
			}
			Assert.Contains("Global_KillWithBomb_1", session.SaveGame.completedChallenges);

			// The pit stop shows it completed, then the next one of its kind, and pays then.
			bool done = false;
			queue.StartPrePitstopMessages(() => done = true);
			// Starting the queue pays nothing yet; the 100 arrives on the next frame together with
			// the next global challenge.
			Assert.Equal(0, IdentityHandler.Vault.Coins);
			EngineLoop.Frame(0.02f);
			Assert.Equal(100, IdentityHandler.Vault.Coins);
			Assert.Equal("Global_ReachTier_2", ChallengeHandler.CurrentGlobalChallenge.challengeID);
			Assert.Equal("+250", newChallengeReward.text);
			EngineLoop.Frame(0.02f);
			Assert.True(done);

			// A single-run challenge counts kills.
			ChallengeHandler.Instance.StartOrGetChallenge("SingleRun_KillEnemy_1");
			EngineLoop.Frame(0.02f);
			for (int i = 0; i < 3; i++)
			{
				Rip(Enemy(null));
			}
			CashIn(queue);
			Assert.Equal(200, IdentityHandler.Vault.Coins);
			Assert.Equal("SingleRun_UseBomb_1", ChallengeHandler.Instance.activeChallenge.challengeID);

			// A new SaveGameHelper loading the local save sees the active challenge and both
			// completed IDs in the order they were completed.
			session.Save(true);
			SaveGameHelper next = new SaveGameHelper(session);
			next.LoadLocal();
			Assert.Equal("SingleRun_UseBomb_1", next.Game.activeChallenge.challengeID);
			Assert.Equal(new[] { "Global_KillWithBomb_1", "SingleRun_KillEnemy_1" }, next.Game.completedChallenges);
		}

		/// <summary>
		/// Two hits bring progress to 2. Lemmy's death ends the run, so the next hit starts again
		/// at 1 and the challenge stays incomplete.
		/// </summary>
		[Fact]
		public void SingleRunChallengeStartsOverWhenTheRunEndsUnfinished()
		{
			SessionHandler session = MonoSingleton<SessionHandler>.Instance;
			BaseChallenge challenge = ChallengeHandler.Instance.StartOrGetChallenge("SingleRun_TakeDamage_1");
			EngineLoop.Frame(0.02f);
			// The same DamageData is passed by ref for every hit; each LemmyDamage message counts
			// one.
			DamageData hit = new DamageData(null, 1f);
			MessageSystem.Send(new LemmyDamage(ref hit));
			MessageSystem.Send(new LemmyDamage(ref hit));
			session.Save(true);
			Assert.Equal(2, session.SaveGame.activeChallenge.progress);

			MessageSystem.Send(new LemmyDeath());
			MessageSystem.Send(new LemmyDamage(ref hit));
			session.Save(true);
			Assert.Equal(1, session.SaveGame.activeChallenge.progress);
			Assert.False(challenge.IsCompleted);
		}
	}
}
