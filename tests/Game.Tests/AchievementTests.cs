using System.Reflection;
using ElvaRen.Framework;
using ElvaRen.Framework.PlayMaker;
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;
using static ElvaRen.Messages.Tentacles2Touch.PowerMessages;
using static ElvaRen.Messages.Tentacles2Touch.SessionMessages;

namespace Game.Tests
{
	public class AchievementTests
	{
		/// <summary>
		/// Records that its state was entered, so the test can see the page's FSM reach Reload.
		/// </summary>
		class Entered : FsmStateAction
		{
			public bool Done;

			public override void OnEnter()
			{
				// Drives one end-to-end achievement run in a freshly reset world. It creates the
				// achievements handler and builds an achievements page by hand: eight widgets in a
				// grid, a gamer-score label and an FSM that can reload. It then raises game events
				// through messages and enemy deaths from the ChallengeTests helpers. Each
				// achievement is checked as locked before its condition holds and unlocked after.
				// Last, it toggles the page to refresh it and checks the score and the widgets'
				// names.
				Done = true;
			}
		}

		public AchievementTests()
		{
			// xUnit builds a new instance for each test, so each test starts from a reset world.
			TestWorld.Reset();
		}

		static bool Unlocked(string name)
		{
			AchievementReference reference = Resources.Load<AchievementReference>("Achievements/" + name);
			return MonoRSCSingleton<AchievementsHandler, AchievementsHandler.Creator>.Instance.GetAchievementData(reference.Achievement).Unlocked;
		}

		static BaseEnemy Bull()
		{
			// Adds the bullfighter checker to a new enemy and points it at its achievement; the
			// frame lets the checker start before the fight.
			BaseEnemy bull = ChallengeTests.Enemy(null, typeof(AchievementCheckerBullfighter));
			bull.GetComponent<AchievementCheckerBullfighter>().AchievementReference = Resources.Load<AchievementReference>("Achievements/Bullfighter");
			EngineLoop.Frame(0.02f);
			return bull;
		}

		[Fact]
		public void CheckersUnlockTheirAchievementOnceTheConditionIsMetAndTheMenuShowsIt()
		{
			// Core's step; the checkers start with the next frame.
			MonoRSCSingleton<AchievementsHandler, AchievementsHandler.Creator>.Create();

			// The achievements page as its scene holds it: the grid of widgets, the gamer score, and
			// its FSM reloading on request.
			var page = new GameObject("Achievements");
			// Kept inactive until every component and widget is in place.
			page.SetActive(false);
			AchievementsGrid grid = page.AddComponent<AchievementsGrid>();
			grid.Grid = page.AddComponent<UIGrid>();
			grid.ScrollView = page.AddComponent<UIScrollView>();
			grid.OriginalWidgets = new AchievementWidget[8];
			for (int i = 0; i < grid.OriginalWidgets.Length; i++)
			{
				grid.OriginalWidgets[i] = new GameObject("Widget").AddComponent<AchievementWidget>();
				grid.OriginalWidgets[i].GamerScoreLabel = grid.OriginalWidgets[i].gameObject.AddComponent<UILabel>();
				grid.OriginalWidgets[i].transform.parent = page.transform;
			}
			GamerScoreToLabel gamerScore = page.AddComponent<GamerScoreToLabel>();
			UILabel gamerScoreLabel = page.AddComponent<UILabel>();
			// The label sits in a private field, so reflection sets it.
			typeof(GamerScoreToLabel).GetField("_label", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(gamerScore, gamerScoreLabel);
			PlayMakerFSM fsm = page.AddComponent<PlayMakerFSM>();
			var reload = new Entered();
			// Shown listens for the reload-achievements message; taking the transition to Reload
			// is what sets reload.Done.
			fsm.AddState("Shown", new RegisterForSocialMessages { ReadOnly = RegisterForSocialMessages.Messages.ReloadAchievements });
			fsm.AddState("Reload", reload);
			fsm.AddTransition("Shown", "ReloadAchievements", "Reload");
			page.SetActive(true);
			EngineLoop.Frame(0.02f);
			// Nothing is unlocked yet, so the score reads 0.
			Assert.Equal("0", gamerScoreLabel.text);

			// A single event: an egg cracked.
			Assert.False(Unlocked("HumptyDumpty"));
			MessageSystem.Send(new CrackEgg("Egg_1"));
			Assert.True(Unlocked("HumptyDumpty"));
			// The unlock sent the reload message, which moved the FSM to Reload.
			Assert.True(reload.Done);

			// A count: ten kamikazes killed in a row.
			EnemyType kamikaze = Resources.Load<EnemyType>("Enemies/Kamikaze");
			// The check runs before each kill, so nine kills still leave it locked and only the
			// tenth unlocks it.
			for (int i = 0; i < 10; i++)
			{
				Assert.False(Unlocked("KillOnlyCreature"));
				ChallengeTests.Rip(ChallengeTests.Enemy(kamikaze));
			}
			Assert.True(Unlocked("KillOnlyCreature"));

			// A combination: a bull killed with no power used in the fight.
			BaseEnemy bull = Bull();
			// The shield is up during this fight, so this bull's death leaves Bullfighter locked;
			// a second bull, killed with no power, unlocks it.
			MessageSystem.Send(new ShieldActivated());
			ChallengeTests.Rip(bull);
			MessageSystem.Send(new ShieldDeactivated());
			Assert.False(Unlocked("Bullfighter"));
			ChallengeTests.Rip(Bull());
			Assert.True(Unlocked("Bullfighter"));

			// Turning the page off and on makes it refresh its score and widgets.
			page.SetActive(false);
			page.SetActive(true);
			Assert.Equal("3000", gamerScoreLabel.text);
			// After the refresh, Bullfighter is the third widget with prefix 0_ and 15 points, and
			// the fourth widget's name starts with 1_.
			Assert.Equal("0_03_Bullfighter", grid.OriginalWidgets[2].name);
			Assert.Equal("15", grid.OriginalWidgets[2].GamerScoreLabel.text);
			Assert.StartsWith("1_04_", grid.OriginalWidgets[3].name);
		}
	}
}
