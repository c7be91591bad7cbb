/*
 * Selection-chance factors for the sprint randomizer, kept as a ScriptableObject asset; Load
 * returns null if no asset of that name exists in Resources.
 */
using UnityEngine;

namespace ElvaRen.LevelSections
{
    public class SprintRandomizerSettings : ScriptableObject
    {
        public float SelectionChanceDecreaseOnSelection = 0.125f;
        public float SelectionChanceIncreaseBeforeSelection = 2.0f;
        
        public static SprintRandomizerSettings Load()
        {
            return (SprintRandomizerSettings) Resources.Load("SprintRandomizerSettings", typeof(SprintRandomizerSettings));
        }
    }
}
