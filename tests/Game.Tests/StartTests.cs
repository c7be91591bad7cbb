/*
 * Launches the built host program as a child process on a throwaway data folder and checks its
 * console log. The first test checks that the start-up steps appear in order; the second writes a
 * save beforehand and checks that the last played mode is opened.
 */
using System.Diagnostics;
using System.IO;
using Lift.Infrastructure;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The program's start, run as the program itself (the host) on a data folder of the test's own.
	/// </summary>
	public class StartTests
	{
		static string RunHost(string dataFolder)
		{
			// tests/Game.Tests/bin/<configuration>/<framework>/ -> host/bin/<configuration>/<framework>/
			DirectoryInfo output = new DirectoryInfo(System.AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
			// From bin/<configuration>/<framework>, five parents up gives the repository root.
			string root = output.Parent.Parent.Parent.Parent.Parent.FullName;
			string hostFolder = Path.Combine(root, "host", "bin", output.Parent.Name, output.Name);
			ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(hostFolder, "Host.dll") + "\"")
			{
				WorkingDirectory = hostFolder,
				RedirectStandardOutput = true,
				RedirectStandardError = true
			};
			// The host reads its data folder from this variable, so it uses the test's folder.
			start.Environment["GAME_DATA_FOLDER"] = dataFolder;
			using (Process host = Process.Start(start))
			{
				// Stderr is drained asynchronously while stdout is read, so neither pipe can fill
				// up and stall the host.
				var error = host.StandardError.ReadToEndAsync();
				string log = host.StandardOutput.ReadToEnd();
				Assert.True(host.WaitForExit(60000));
				Assert.True(host.ExitCode == 0, log + error.Result);
				return log;
			}
		}

		[Fact]
		public void FirstStartMakesASaveAndLoadsTheCampaign()
		{
			string log = RunHost(TestWorld.Reset());
			string[] steps =
			{
				"Preloader state firstFramePreload", "Core: loading SessionHandler", "SavegameLoadDone", "Core: loading IdentityHandler",
				"Preloader state changeSplash", "Core: loading level Campaign", "TransitionInStarted", "LoadingStarted",
				"scene loaded: LoadScreen", "scene loaded: Campaign", "Core: loading AchievementsHandler", "level scene Campaign loaded"
			};
			// Each search starts where the last step was found, so a step that appears earlier in
			// the log fails the test.
			int at = 0;
			foreach (string step in steps)
			{
				int found = log.IndexOf(step, at);
				Assert.True(found >= 0, step + " missing or out of order in:\n" + log);
				at = found;
			}
		}

		[Fact]
		public void StartOpensTheModeLastPlayed()
		{
			string folder = TestWorld.Reset();
			// The save is written before the host starts, so it is read at startup.
			new SaveLoadObject(true).WriteJsonObject(SaveGameHelper.SAVESLOT, 1, new SaveGame { LastPlayedGameMode = GameMode.EndlessRunner });
			Assert.Contains("level scene Endless loaded", RunHost(folder));
		}
	}
}
