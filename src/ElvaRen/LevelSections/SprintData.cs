/*
 * Tracks each sprint's difficulty and the level sections chosen for it, and derives each sprint's
 * values from the one before. CreateStartSprint seeds the first sprint. CreateFromPrevious adds
 * the tier's per-sprint increase to the previous start plus its summed section durations, then
 * clamps the result into a range set by the tier. AddEntry raises totalDuration as sections are
 * picked, so it runs before the next sprint is derived. ToString and ParseString write and read
 * the same two-line text form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ElvaRen.Tentacles2Touch;
using static Core;

namespace ElvaRen.LevelSections
{
    [Serializable]
    public class SprintData
    {

        public Transform origin;
        public int sprintNumber;

        [SerializeField]
        int _gameplayStartDuration;
        public int GameplayStartDuration { get { return _gameplayStartDuration; } private set { _gameplayStartDuration = value; } }
        public int totalDuration;
        public Guid SprintID { get; private set; }

        public int CurrentTierIndex { get; set; }

        public int EndPitstopDifficulty { get { return GameplayStartDuration + totalDuration; } }
        public int EndPitstopNumber { get { return sprintNumber + 1; } }

        public List<string> entries = new List<string>();
        public List<string> lastSprintSections = new List<string>();

        public static SprintData CreateStartSprint()
        {
            SprintData returnValue = new SprintData();
            if (ConfigurationOverride.KioskMode)
            {
                returnValue.GameplayStartDuration = 125;
            }
            else
            {
                returnValue.GameplayStartDuration = SprintTier.CurrentTier.StartDifficulty;
            }
            return returnValue;
        }

        public static SprintData CreateFromPrevious(SprintData lastSprint)
        {
            SprintTier tier = SprintTier.CurrentTier;

            SprintData returnValue = new SprintData();

            // On reaching a new tier, the chain restarts from the tier's base instead of carrying
            // the previous sprint's total forward.
            if (SessionHandler.GameSession.NewTierReached)
            {
                 if (ConfigurationOverride.KioskMode)
                {
                    returnValue.GameplayStartDuration = 125 + SprintTier.CurrentTier.PerSprintAddedDifficulty;
                }
                else
                {
                    returnValue.GameplayStartDuration = tier.StartDifficulty + tier.PerSprintAddedDifficulty;
                }
            }
            else
            {
                // Example: a previous start of 200, totalDuration 50 and a per-sprint add of 10
                // give 260 before clamping.
                returnValue.GameplayStartDuration = lastSprint.GameplayStartDuration +
                    lastSprint.totalDuration + tier.PerSprintAddedDifficulty;
            }

            // The lower bound equals the new-tier non-kiosk value, and the upper bound lets
            // difficulty exceed MaxDifficulty by one death's increment.
            returnValue.GameplayStartDuration = Mathf.Clamp(returnValue.GameplayStartDuration,
                tier.StartDifficulty + tier.PerSprintAddedDifficulty,
                tier.MaxDifficulty + tier.PerDeathAddedDifficulty);

            returnValue.sprintNumber = lastSprint.sprintNumber + 1;
            // This keeps a reference to the previous sprint's list, not a copy, so later changes
            // to either list show in both.
            returnValue.lastSprintSections = lastSprint.entries;
            returnValue.CurrentTierIndex = SprintTier.CurrentTier.TierIndex;

            return returnValue;

        }

        public SprintData()
        {
            SprintID = Guid.NewGuid();
        }

        public override string ToString()
        {
            // Header tokens alternate between label and value, so the values sit at indices 1, 3,
            // 5 and 7, where ParseString reads them.
            string returnValue = "sprintNumber " + sprintNumber +
                    " GameplayStartDuration " + GameplayStartDuration +
                    " totalDuration " + totalDuration +
                    " currentTier " + CurrentTierIndex + "\n";
            for (int i = 0; i < entries.Count; i++)
            {
                returnValue += entries[i] + " , ";
            }

            return returnValue;
        }

        /// <summary>
        /// Expects the ToString layout of a header line, a newline, then entries joined by " , ".
        /// Input without a second line makes substrs[1] throw.
        /// </summary>
        public void ParseString(string str)
        {
            string[] substrs = str.Split('\n');

            string entryLine = substrs[1];
            // RemoveEmptyEntries drops the empty piece after the trailing separator that ToString
            // writes.
            string[] entryIds = entryLine.Split(new string[] { " , " }, StringSplitOptions.RemoveEmptyEntries);

            entries = new List<string>(entryIds);

            string[] headerParts = substrs[0].Split(' ');

            sprintNumber = int.Parse(headerParts[1]);
            GameplayStartDuration = int.Parse(headerParts[3]);
            totalDuration = int.Parse(headerParts[5]);
            CurrentTierIndex = int.Parse(headerParts[7]);
        }


        public void AddEntry(LevelSectionDatabaseEntry levelSectionDatabaseEntry)
        {
            // A section that is already listed is ignored, so its duration is counted at most
            // once.
            if (entries.Contains(levelSectionDatabaseEntry.sectionID))
            {
                return;
            }
            entries.Add(levelSectionDatabaseEntry.sectionID);
            totalDuration += levelSectionDatabaseEntry.data.gameplayDuration;
         }

    }
}
