/*
 * Tests the sprint randomizer, which picks level sections to run between two pitstops under
 * connection rules, and the constraint solver beneath it. The constructor resets the world and
 * installs a TweakableData holding a single sprint tier, so code reading TweakableData.Instance
 * sees these values. Section builds bare entries of 10 seconds each, and the tests join them
 * together through connection categories and blacklists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ElvaRen.Framework.CSPSolver;
using ElvaRen.LevelSections;
using ElvaRen.Tentacles2Touch;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SprintRandomizerTests
	{
		public SprintRandomizerTests()
		{
			TestWorld.Reset();
			var tweakables = ScriptableObject.CreateInstance<TweakableData>();
			tweakables.SprintTiers = new[] { new SprintTier { StartDifficulty = 10, MaxDifficulty = 1000 } };
			// The private static _instance field is set by reflection, so TweakableData.Instance
			// returns this object.
			typeof(TweakableData).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, tweakables);
		}

		static LevelSectionDatabaseEntry Section(string id, int tier = 1)
		{
			var entry = ScriptableObject.CreateInstance<LevelSectionDatabaseEntry>();
			entry.name = entry.sectionID = id;
			// At 10 seconds a section, a 15-second request needs two sections, which gives the
			// asserted total of 20.
			entry.data.gameplayDuration = 10;
			entry.data.allowedTiers = new List<int> { tier };
			entry.data.startCategories = new List<ConnectionCategory>();
			entry.data.endCategories = new List<ConnectionCategory>();
			entry.data.startBlacklist = new List<ConnectionCategory>();
			entry.data.endBlacklist = new List<ConnectionCategory>();
			return entry;
		}

		[Fact]
		public void SprintTakesSectionsOfTheTierThatConnectBetweenThePitstops()
		{
			LevelSectionDatabaseEntry start = Section("PitstopA"), end = Section("PitstopB");
			LevelSectionDatabaseEntry tunnel = Section("Tunnel"), plain = Section("Plain"), sideways = Section("Sideways"), otherTier = Section("OtherTier", 2);
			// Pitstop A's end blacklists Tunnel, which the tunnel section starts with, so the
			// tunnel can never come first.
			start.data.endBlacklist.Add(ConnectionCategory.Tunnel);
			tunnel.data.startCategories.Add(ConnectionCategory.Tunnel);
			// The sideways section ends with SidewaysCam, which pitstop B's start blacklists, so
			// it can never come last.
			end.data.startBlacklist.Add(ConnectionCategory.SidewaysCam);
			sideways.data.endCategories.Add(ConnectionCategory.SidewaysCam);
			LevelSectionDatabase database = LevelSectionDatabase.Instance;
			database.pitStopA = start;
			database.pitStopB = end;
			database.activeSections = new List<LevelSectionDatabaseEntry> { start, end, tunnel, plain, sideways, otherTier };

			// The choice is random, so the rules are checked over 20 draws.
			for (int i = 0; i < 20; i++)
			{
				SprintData sprint = SprintRandomizer.CreateSceneSectionsORRandomLibrarySprint(SprintData.CreateStartSprint(), 15, start, end);

				Assert.Equal(2, sprint.entries.Count);
				Assert.Equal(20, sprint.totalDuration);
				Assert.NotEqual("Tunnel", sprint.entries[0]);
				Assert.NotEqual("Sideways", sprint.entries[1]);
				Assert.DoesNotContain("OtherTier", sprint.entries);
			}
		}

		[Fact]
		public void SolverBacktracksOutOfADeadEndAndFitsNothingWhenNoSprintCan()
		{
			LevelSectionDatabaseEntry start = Section("PitstopA"), end = Section("PitstopB");
			LevelSectionDatabaseEntry deadEnd = Section("DeadEnd"), plain = Section("Plain"), sideways = Section("Sideways");
			// Nothing follows the dead end, and the sideways section can't lead into a pitstop.
			deadEnd.data.endCategories.Add(ConnectionCategory.TopdownCam);
			// Every section except the pitstops blacklists TopdownCam, the dead end's end
			// category, so if the dead end is picked first the solver finds nothing after it and
			// must back up.
			plain.data.startBlacklist.Add(ConnectionCategory.TopdownCam);
			sideways.data.startBlacklist.Add(ConnectionCategory.TopdownCam);
			sideways.data.endCategories.Add(ConnectionCategory.SidewaysCam);
			end.data.startBlacklist.Add(ConnectionCategory.SidewaysCam);
			LevelSectionDatabase database = LevelSectionDatabase.Instance;
			database.pitStopA = start;
			database.pitStopB = end;
			database.activeSections = new List<LevelSectionDatabaseEntry> { start, end, deadEnd, plain, sideways };

			for (int i = 0; i < 20; i++)
			{
				SprintData sprint = SprintRandomizer.CreateSceneSectionsORRandomLibrarySprint(SprintData.CreateStartSprint(), 15, start, end);

				Assert.Equal(2, sprint.entries.Count);
				Assert.NotEqual("DeadEnd", sprint.entries[0]);
				Assert.NotEqual("Sideways", sprint.entries[1]);
			}
			// The whole library is shorter than the sprint asked for.
			Assert.Empty(SprintRandomizer.CreateSceneSectionsORRandomLibrarySprint(SprintData.CreateStartSprint(), 100, start, end).entries);
		}

		[Fact]
		public void SolverWithOnlyTheUniqueConstraintGivesEveryOrderOfTheValues()
		{
			// There are three variables, each drawing from the same three values.
			var solver = new Solver(Variable.CreateVariables(3, new Domain<string>(new[] { "a", "b", "c" })));
			solver.AddConstraint(new UniqueConstraint());
			// Each solution shows up as the positions of its values in the domain, and the unique
			// constraint alone gives all 3! = 6 orders in lexicographic order.
			Assert.Equal(new[] { "012", "021", "102", "120", "201", "210" }, solver.Solutions().Select(solution => string.Concat(solution.Values)));
		}
	}
}
