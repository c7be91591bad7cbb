/*
 * Checks that a save survives a round trip to disk and that an unreadable save falls back to a
 * fresh game. Each test begins with TestWorld.Reset, which gives it a new data folder and a new
 * session singleton.
 */
using System.IO;
using ElvaRen.Framework;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SaveGameTests
	{
		public SaveGameTests()
		{
			TestWorld.Reset();
		}

		[Fact]
		public void SavedGameIsReadBackByTheNextLoad()
		{
			SessionHandler session = MonoSingleton<SessionHandler>.Instance;
			// A fresh game holds -1 here.
			Assert.Equal(-1, session.SaveGame.CurrentRunEyes);
			session.SaveGame.Highscore = 42;
			session.SaveGame.completedChallenges.Add("FirstBlood");
			session.SaveGame.MusicOn = false;
			session.GameMode = GameMode.EndlessRunner;
			session.Save(true);

			// A separate helper reads the file back, so the asserts see what was written to disk
			// rather than the session's copy in memory.
			SaveGameHelper reader = new SaveGameHelper(session);
			reader.LoadLocal();
			Assert.Equal(42, reader.Game.Highscore);
			Assert.Equal(new[] { "FirstBlood" }, reader.Game.completedChallenges);
			Assert.False(reader.Game.MusicOn);
			Assert.Equal(GameMode.EndlessRunner, reader.Game.LastPlayedGameMode);
		}

		[Fact]
		public void UnreadableSaveGivesAFreshGame()
		{
			// The garbage goes into the save slot's file before the session is asked for.
			File.WriteAllText(Path.Combine(Application.persistentDataPath, SaveGameHelper.SAVESLOT + ".sav"), "not a save");
			SessionHandler session = MonoSingleton<SessionHandler>.Instance;
			Assert.Equal(0, session.SaveGame.Highscore);
			Assert.Equal(-1, session.SaveGame.CurrentRunEyes);
			Assert.True(session.SaveGame.MusicOn);
		}
	}
}
