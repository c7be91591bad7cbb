using System.Collections.Generic;
using System.Linq;
using ElvaRen.Tentacles2Touch;
using UnityEngine;

namespace ElvaRen.LevelSections
{
	/// <summary>
	/// Builds the sprint between two pitstops: from the sections given (ones laid out in a scene), or
	/// else at random from the section library. A section just chosen becomes less likely to be
	/// chosen again and wins its chance back over the following choices.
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
			List<LevelSectionDatabaseEntry> library = LevelSectionDatabase.Instance.GetActiveSectionEntries(true).FindAll(entry => entry.data.allowedTiers.Contains(tier));
			LevelSectionDatabaseEntry previous = startPitstop;
			while (sprint.totalDuration < duration)
			{
				// A section that would end the sprint must also connect to the end pitstop.
				LevelSectionDatabaseEntry last = previous;
				List<LevelSectionDatabaseEntry> candidates = library.FindAll(entry => !sprint.entries.Contains(entry.sectionID)
					&& LevelSectionData.CheckConnectionAllowed(last, entry)
					&& (sprint.totalDuration + entry.data.gameplayDuration < duration || LevelSectionData.CheckConnectionAllowed(entry, endPitstop)));
				if (candidates.Count == 0)
				{
					Debug.LogError("SprintRandomizer: no section fits after " + previous.sectionID + ", the sprint ends at " + sprint.totalDuration + " of " + duration);
					break;
				}
				previous = Choose(candidates, settings);
				sprint.AddEntry(previous);
			}
			return sprint;
		}

		/// <summary>
		/// Picks a section weighted by its selection chance, which starts at the section's
		/// probability, grows by SelectionChanceIncreaseBeforeSelection before every choice (never past
		/// the probability) and shrinks by SelectionChanceDecreaseOnSelection when chosen.
		/// </summary>
		private static LevelSectionDatabaseEntry Choose(List<LevelSectionDatabaseEntry> candidates, SprintRandomizerSettings settings)
		{
			float[] chances = new float[candidates.Count];
			for (int i = 0; i < candidates.Count; i++)
			{
				float chance;
				if (!selectionChances.TryGetValue(candidates[i].sectionID, out chance))
				{
					chance = candidates[i].data.probability;
				}
				chances[i] = selectionChances[candidates[i].sectionID] = Mathf.Min(chance * settings.SelectionChanceIncreaseBeforeSelection, candidates[i].data.probability);
			}

			float roll = Random.Range(0f, chances.Sum());
			int chosen = 0;
			while (chosen < candidates.Count - 1 && roll >= chances[chosen])
			{
				roll -= chances[chosen];
				chosen++;
			}
			selectionChances[candidates[chosen].sectionID] *= settings.SelectionChanceDecreaseOnSelection;
			return candidates[chosen];
		}
	}
}
