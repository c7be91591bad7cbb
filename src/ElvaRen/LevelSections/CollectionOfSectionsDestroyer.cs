/*
 * Counts down a copied list of section IDs as their destruction is reported, ignores IDs it does
 * not hold, and runs the completion action once, when the list empties.
 */
using System;
using System.Collections.Generic;
using ElvaRen.LevelSections;
using UnityEngine;

namespace ElvaRen.LevelSections
{
    public class CollectionOfSectionsDestroyer
    {
        private List<string> sectionIDsLeft;
        private Action callback;

        public CollectionOfSectionsDestroyer(List<string> sectionIDs, Action callback)
        {
            this.sectionIDsLeft = new List<string>(sectionIDs);
            this.callback = callback;
        }

        public void SectionDestroyed(string sectionID)
        {
            for (int i = 0; i < sectionIDsLeft.Count; i++)
            {
                if (sectionID == sectionIDsLeft[i])
                {
                    // Remove drops one occurrence, so an ID listed twice needs two reports.
                    sectionIDsLeft.Remove(sectionID);
                    if (sectionIDsLeft.Count == 0 && callback != null)
                    {
                        callback();
                        callback = null;
                    }

                    break;
                }
            }
        }
    }
}
