using System.Collections.Generic;
using System.Linq;
using ElvaRen.Framework.CSPSolver;
using ElvaRen.Tentacles2Touch;
using UnityEngine;

namespace ElvaRen.LevelSections
{
	/// <summary>
	/// Builds the sprint between two pitstops: from the sections given (ones laid out in a scene), or
	/// else from the section library, whose sections the constraint solver fits between the
	/// pitstops. The library is offered to the solver in a random order weighted by each section's
	/// selection chance; a section just chosen becomes less likely to be chosen again and wins its
	/// chance back over the following sprints.
	/// </summary>
	public static class SprintRandomizer
	{
		private static readonly Dictionary<string, float> selectionChances = new Dictionary<string, float>();

		public static SprintData CreateSceneSectionsORRandomLibrarySprint(SprintData lastSprint, int duration, LevelSectionDatabaseEntry startPitstop, LevelSectionDatabaseEntry endPitstop, List<LevelSectionDatabaseEntry> sceneSections = null)
		{
			SprintData sprint = SprintData.CreateFromPrevious(lastSprint);
			if (sceneSections != null && sceneSections.Count > 0)
			{
				for (int i = 0; i < sceneSections.Count; i++)
				{
					sprint.AddEntry(sceneSections[i]);
				}
				return sprint;
			}

			SprintRandomizerSettings settings = SprintRandomizerSettings.Load();
			int tier = SprintTier.CurrentTier.TierNumber;
			List<LevelSectionDatabaseEntry> library = Shuffle(LevelSectionDatabase.Instance.GetActiveSectionEntries(true).FindAll(entry => entry.data.allowedTiers.Contains(tier)), settings);
			Solution solution = null;
			// The fewest sections that fill the duration: one more each time no solution is found.
			for (int count = 1; solution == null && count <= library.Count; count++)
			{
				Solver solver = new Solver(Variable.CreateVariables(count, new Domain<LevelSectionDatabaseEntry>(library)));
				solver.AddConstraint(new UniqueConstraint());
				solver.AddConstraint(new SprintConstraint(startPitstop, endPitstop, duration));
				solution = solver.FirstSolution();
			}
			if (solution == null)
			{
				Debug.LogError("SprintRandomizer: no sections of tier " + tier + " fill " + duration + " between " + startPitstop.sectionID + " and " + endPitstop.sectionID);
				return sprint;
			}
			foreach (int index in solution.Values)
			{
				sprint.AddEntry(library[index]);
				selectionChances[library[index].sectionID] *= settings.SelectionChanceDecreaseOnSelection;
			}
			return sprint;
		}

		/// <summary>
		/// Draws the sections one by one, each weighted by its selection chance, which starts at the
		/// section's probability and grows by SelectionChanceIncreaseBeforeSelection before every
		/// sprint (never past the probability).
		/// </summary>
		private static List<LevelSectionDatabaseEntry> Shuffle(List<LevelSectionDatabaseEntry> candidates, SprintRandomizerSettings settings)
		{
			List<float> chances = new List<float>();
			for (int i = 0; i < candidates.Count; i++)
			{
				float chance;
				if (!selectionChances.TryGetValue(candidates[i].sectionID, out chance))
				{
					chance = candidates[i].data.probability;
				}
				chances.Add(selectionChances[candidates[i].sectionID] = Mathf.Min(chance * settings.SelectionChanceIncreaseBeforeSelection, candidates[i].data.probability));
			}

			List<LevelSectionDatabaseEntry> shuffled = new List<LevelSectionDatabaseEntry>();
			while (candidates.Count > 0)
			{
				float roll = Random.Range(0f, chances.Sum());
				int chosen = 0;
				while (chosen < candidates.Count - 1 && roll >= chances[chosen])
				{
					roll -= chances[chosen];
					chosen++;
				}
				shuffled.Add(candidates[chosen]);
				candidates.RemoveAt(chosen);
				chances.RemoveAt(chosen);
			}
			return shuffled;
		}

		/// <summary>
		/// Each section must connect to the one before it, the first to the start pitstop and the
		/// last to the end pitstop; together they reach the duration, which the sections before the
		/// last one do not.
		/// </summary>
		private class SprintConstraint : Constraint
		{
			private readonly LevelSectionDatabaseEntry startPitstop;
			private readonly LevelSectionDatabaseEntry endPitstop;
			private readonly int duration;

			public SprintConstraint(LevelSectionDatabaseEntry startPitstop, LevelSectionDatabaseEntry endPitstop, int duration)
			{
				this.startPitstop = startPitstop;
				this.endPitstop = endPitstop;
				this.duration = duration;
			}

			public override bool Narrow(Solver solver, Variable variable)
			{
				List<Variable> variables = solver.Variables.ToList();
				if (variable != null)
				{
					Variable previous = variables[variables.IndexOf(variable) - 1];
					LevelSectionDatabaseEntry previousSection = previous.GetDomainValue<LevelSectionDatabaseEntry>(previous.CurrentEnumerator.Current);
					foreach (int index in variable.ToList())
					{
						if (!LevelSectionData.CheckConnectionAllowed(previousSection, variable.GetDomainValue<LevelSectionDatabaseEntry>(index)))
						{
							variable.Disallow(index);
						}
					}
					return false;
				}

				List<LevelSectionDatabaseEntry> sections = variables.Select(v => v.GetDomainValue<LevelSectionDatabaseEntry>(v.CurrentEnumerator.Current)).ToList();
				int total = sections.Sum(section => section.data.gameplayDuration);
				return LevelSectionData.CheckConnectionAllowed(startPitstop, sections[0]) && LevelSectionData.CheckConnectionAllowed(sections[sections.Count - 1], endPitstop)
					&& total >= duration && total - sections[sections.Count - 1].data.gameplayDuration < duration;
			}
		}
	}
}
