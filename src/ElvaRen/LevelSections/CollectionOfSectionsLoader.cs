/*
 * Gathers loaded sections for a requested list of IDs and hands them over once, in request order,
 * after every ID has been reported. Each report fills the first still-empty slot whose ID matches,
 * so arrival order does not matter. Reports that match no empty slot are dropped.
 */
using System.Collections.Generic;
using ElvaRen.LevelSections;
using UnityEngine;

namespace ElvaRen.LevelSections
{
    public class CollectionOfSectionsLoader
    {
        private List<string> sectionIDsLeft;
        private List<string> sectionIDs;
        private LevelSection[] sectionsLoaded;

        public delegate void SectionsLoadedCallback(List<LevelSection> loadedSections);
        private SectionsLoadedCallback callback;

        public CollectionOfSectionsLoader(List<string> sectionIDs, SectionsLoadedCallback callback)
        {
            this.sectionIDsLeft = new List<string>(sectionIDs);
            this.sectionIDs = new List<string>(sectionIDs);
            this.sectionsLoaded = new LevelSection[sectionIDs.Count];
            this.callback = callback;
        }

        public void SectionLoaded(LevelSection section)
        {
            for (int i = 0; i < sectionIDs.Count; i++)
            {
                // With IDs [A, B, A], the first A report fills slot 0 and a second A report fills
                // slot 2; the callback waits for both.
                if (section.databaseReference.sectionID == sectionIDs[i] && sectionsLoaded[i] == null)
                {
                    sectionsLoaded[i] = section;
                    sectionIDsLeft.Remove(section.databaseReference.sectionID);
                    if (sectionIDsLeft.Count == 0 && callback != null)
                    {
                        callback(new List<LevelSection>(sectionsLoaded));
                        callback = null;
                    }

                    break;
                }
            }
        }
    }
}
