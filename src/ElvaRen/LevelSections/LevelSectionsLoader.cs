/*
 * Keeps the registry of level sections present in the scene and loads or unloads them by ID, where
 * each ID is also the name of the scene loaded additively. A load request stores its callback
 * under the ID. When OnLevelSectionStart later reports a section with that name, the section is
 * registered, disabled and moved into the loaded-sections folder, and every stored callback runs.
 * Collection requests wrap each ID's callback so that a CollectionOfSectionsLoader gathers the
 * results. Unloads register CollectionOfSectionsDestroyer instances, which OnLevelSectionDestroy
 * notifies. A section reported with no pending request is recorded as original and is never
 * unloaded by UnloadCollectionOfSections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElvaRen.Framework;
using UnityEngine;

namespace ElvaRen.LevelSections
{
    public class LevelSectionsLoader : MonoSingleton<LevelSectionsLoader>
    {
        /// <summary>
        /// IDs of sections that arrived without a pending request; UnloadCollectionOfSections skips
        /// them.
        /// </summary>
        public List<string> originalSectionsInScene = new List<string>();

        // When loaded -- these are all the pitstops, sections, branches in the scene
        private readonly Dictionary<string, LevelSection> sectionsInScene = new Dictionary<string, LevelSection>();

        // When loading -- there's a call back for each section that is loading
        private readonly Dictionary<string, List<SectionLoadedCallback>> sectionLoadedCallbacks =
            new Dictionary<string, List<SectionLoadedCallback>>();

        // When loading -- if one refers to several section a collector is saved for each section that is loading
        private readonly Dictionary<string, CollectionOfSectionsLoader> sectionsLoadedCallbacks =
            new Dictionary<string, CollectionOfSectionsLoader>();

        // When unloading -- if one refers to several section a collector is saved for each section that is being destroyed
        private readonly Dictionary<string, CollectionOfSectionsDestroyer> sectionsDestroyedCallbacks =
            new Dictionary<string, CollectionOfSectionsDestroyer>();

        // When unloading -- further collectors waiting on a section that another collection already claimed
        private readonly Dictionary<string, List<CollectionOfSectionsDestroyer>> sharedSectionsDestroyedCallbacks =
            new Dictionary<string, List<CollectionOfSectionsDestroyer>>();

        public delegate void SectionLoadedCallback(LevelSection loadedSection);

        protected override void Awake()
        {
            base.Awake();
            OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(gameObject);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// True while any single-section request is still waiting for its OnLevelSectionStart
        /// report.
        /// </summary>
        public bool isLoading { get { return sectionLoadedCallbacks.Count > 0; } }

        /// <summary>
        /// Returns the keys of sectionsInScene that are not in ignoreIDsList, which must not be
        /// null.
        /// </summary>
        public List<string> GetSectionIDsInScene(List<string> ignoreIDsList)
        {
            var sectionIDsInScene = new List<string>();
            foreach (var pair in sectionsInScene)
            {
                if (!ignoreIDsList.Contains(pair.Key))
                    sectionIDsInScene.Add(pair.Key);
            }
            return sectionIDsInScene;
        }

        /// <summary>
        /// Membership is checked by LevelSection reference. Listed sections are enabled and moved
        /// to the scene root, the rest are disabled and moved into the loaded-sections folder, and
        /// listed sections missing from the registry are not touched.
        /// </summary>
        public void SetActiveSectionsInScene(List<LevelSection> activeSections)
        {
            foreach (var pair in sectionsInScene)
            {
                if (activeSections.Contains(pair.Value))
                {
                    pair.Value.gameObject.SetActive(true);
                    pair.Value.transform.parent = null;
                }
                else
                {
                    pair.Value.gameObject.SetActive(false);
                    OrganizeSceneHierachy.MoveToLoadedSections(pair.Value.gameObject);
                }
            }
        }

        public void LoadSectionIntoSceneAsync(LevelSectionDatabaseEntry section, SectionLoadedCallback callback)
        {
            LoadSectionIntoSceneAsync(section.sectionID, callback);
        }

        /// <summary>
        /// Handles three cases. A loaded ID calls back at once, before the method returns. An ID
        /// that is already loading only queues the callback. Otherwise the callback is stored and
        /// the scene named by the ID is loaded additively. A null callback is stored but skipped
        /// when the section arrives.
        /// </summary>
        public void LoadSectionIntoSceneAsync(string sectionID, SectionLoadedCallback callback)
        {
            // Already loaded
            if (sectionsInScene.ContainsKey(sectionID))
            {
                if (callback != null)
                {
                    callback(sectionsInScene[sectionID]);
                }
                return;
            }

            // Already loading
            if (sectionLoadedCallbacks.ContainsKey(sectionID))
            {
                // A second request for an ID already loading waits for the load already started.
                sectionLoadedCallbacks[sectionID].Add(callback);
                return;
            }
            else
            {
                sectionLoadedCallbacks.Add(sectionID, new List<SectionLoadedCallback> { callback });
            }

            Application.LoadLevelAdditiveAsync(sectionID);
        }

        // Synchronous
        public void LoadSectionIntoScene(string sectionID, SectionLoadedCallback callback)
        {
            // Already loaded
            if (sectionsInScene.ContainsKey(sectionID))
            {
                if (callback != null)
                {
                    callback(sectionsInScene[sectionID]);
                }
                return;
            }

            // Already loading
            if (sectionLoadedCallbacks.ContainsKey(sectionID))
            {
                sectionLoadedCallbacks[sectionID].Add(callback);
                return;
            }
            else
            {
                // Same bookkeeping as the async overload; only the scene-loading call differs.
                sectionLoadedCallbacks.Add(sectionID, new List<SectionLoadedCallback> { callback });
            }

            Application.LoadLevelAdditive(sectionID);
        }

        public void LoadCollectionOfSectionsIntoSceneAsync(List<LevelSectionDatabaseEntry> sections, CollectionOfSectionsLoader.SectionsLoadedCallback callback)
        {
            var IDs = new List<string>();
            for (int i = 0; i < sections.Count; i++)
            {
                IDs.Add(sections[i].sectionID);
            }

            LoadCollectionOfSectionsIntoSceneAsync(IDs, callback);
        }

        public void LoadCollectionOfSectionsIntoSceneAsync(List<string> sectionsIDs, CollectionOfSectionsLoader.SectionsLoadedCallback callback)
        {
            // An empty list answers at once with an empty result. With a null callback the method
            // goes on, but a collector with no IDs never fires.
            if (sectionsIDs.Count == 0 && callback != null)
            {
                callback(new List<LevelSection>());
                return;
            }

            // One collector serves the whole request. SectionLoadedForCollector releases its claim
            // in sectionsLoadedCallbacks one ID at a time.
            var sectionCollector = new CollectionOfSectionsLoader(sectionsIDs, callback);
            for (int j = 0; j < sectionsIDs.Count; j++)
            {
                // An ID already claimed by another collection keeps its first collector; each
                // collection still gets its own load report through its callback.
                if (!sectionsLoadedCallbacks.ContainsKey(sectionsIDs[j]))
                {
                    sectionsLoadedCallbacks.Add(sectionsIDs[j], sectionCollector);
                }
            }

            for (int i = 0; i < sectionsIDs.Count; i++)
            {
                // Each per-ID callback captures this request's collector, so overlapping
                // collections that share an ID each receive the section.
                LoadSectionIntoSceneAsync(sectionsIDs[i], loaded => SectionLoadedForCollector(loaded, sectionCollector));
            }
        }

        public void LoadCollectionOfSectionsIntoScene(List<string> sectionsIDs, CollectionOfSectionsLoader.SectionsLoadedCallback callback)
        {
            if (sectionsIDs.Count == 0 && callback != null)
            {
                callback(new List<LevelSection>());
                return;
            }

            // Same flow as the async version, but each ID is loaded through LoadSectionIntoScene.
            var sectionCollector = new CollectionOfSectionsLoader(sectionsIDs, callback);
            for (int j = 0; j < sectionsIDs.Count; j++)
            {
                if (!sectionsLoadedCallbacks.ContainsKey(sectionsIDs[j]))
                {
                    sectionsLoadedCallbacks.Add(sectionsIDs[j], sectionCollector);
                }
            }

            for (int i = 0; i < sectionsIDs.Count; i++)
            {
                LoadSectionIntoScene(sectionsIDs[i], loaded => SectionLoadedForCollector(loaded, sectionCollector));
            }
        }

        // Reports a loaded section to the collector that asked for it and drops that collector's claim on the ID
        private void SectionLoadedForCollector(LevelSection section, CollectionOfSectionsLoader collector)
        {
            // The claim is looked up by section.name, so loaded sections must be named after their
            // IDs. A claim held by another collector is left in place.
            CollectionOfSectionsLoader registered;
            if (sectionsLoadedCallbacks.TryGetValue(section.name, out registered) && registered == collector)
                sectionsLoadedCallbacks.Remove(section.name);
            collector.SectionLoaded(section);
        }

        /// <summary>
        /// Unloads the listed IDs that are not original sections and runs the callback once all of
        /// those have been reported destroyed.
        /// </summary>
        public void UnloadCollectionOfSections(List<string> sectionsIDs, Action callback)
        {
            if (sectionsIDs.Count == 0 && callback != null)
            {
                callback();
                return;
            }

            // The destroyer tracks only the IDs that are not original sections, as those are
            // skipped below.
            var sectionDestroyer = new CollectionOfSectionsDestroyer(sectionsIDs.Where(id => !originalSectionsInScene.Contains(id)).ToList(), callback);
            // The first destroyer to claim an ID becomes its main entry. Later unloads of the same
            // ID queue in sharedSectionsDestroyedCallbacks, so each of them is still notified.
            for (int j = 0; j < sectionsIDs.Count; j++)
            {
                if (!originalSectionsInScene.Contains(sectionsIDs[j]))
                {
                    if (!sectionsDestroyedCallbacks.ContainsKey(sectionsIDs[j]))
                    {
                        sectionsDestroyedCallbacks.Add(sectionsIDs[j], sectionDestroyer);
                    }
                    else
                    {
                        if (!sharedSectionsDestroyedCallbacks.ContainsKey(sectionsIDs[j]))
                            sharedSectionsDestroyedCallbacks.Add(sectionsIDs[j], new List<CollectionOfSectionsDestroyer>());
                        sharedSectionsDestroyedCallbacks[sectionsIDs[j]].Add(sectionDestroyer);
                    }
                }
            }

            // Counts the IDs actually sent for destruction. When every ID is original, the
            // destroyer has nothing to wait for, so the callback runs here.
            int unloaded = 0;
            for (int i = 0; i < sectionsIDs.Count; i++)
            {
                if (originalSectionsInScene.Contains(sectionsIDs[i]))
                    continue;

                unloaded++;

                // UnloadSection acts only on IDs in sectionsInScene. Unity's Destroy takes effect
                // at the end of the frame, and the destruction is reported later through
                // OnLevelSectionDestroy.
                UnloadSection(sectionsIDs[i]);
            }

            if (unloaded == 0 && callback != null)
            {
                callback();
                return;
            }
        }

        /// <summary>
        /// Disables every registered section not named in except and moves it into the
        /// loaded-sections folder; excepted sections are left as they are.
        /// </summary>
        public void DeactivateAllSectionsExcept(List<string> except)
        {
            // Disable all sections currently in the scene
            foreach (var pair in sectionsInScene)
            {
                if (!except.Contains(pair.Key))
                {
                    pair.Value.gameObject.SetActive(false);
                    OrganizeSceneHierachy.MoveToLoadedSections(pair.Value.gameObject);
                }
            }
        }

        public void UnloadSection(string sectionID)
        {
            if (sectionsInScene.ContainsKey(sectionID))
            {
                Destroy(sectionsInScene[sectionID].gameObject);
            }
        }

        /// <summary>
        /// Drops the section from the registry and notifies its main destroyer, then every shared
        /// one. Both entries are cleared, so each destroyer hears about this ID once.
        /// </summary>
        internal void OnLevelSectionDestroy(LevelSection section)
        {
            sectionsInScene.Remove(section.name);
            if (sectionsDestroyedCallbacks.ContainsKey(section.name))
            {
                sectionsDestroyedCallbacks[section.name].SectionDestroyed(section.databaseReference.sectionID);
                sectionsDestroyedCallbacks.Remove(section.name);
            }
            if (sharedSectionsDestroyedCallbacks.ContainsKey(section.name))
            {
                var sharedDestroyers = sharedSectionsDestroyedCallbacks[section.name];
                // The list is detached before the loop, so a destroyer callback that starts a new
                // unload of the same ID gets a fresh entry.
                sharedSectionsDestroyedCallbacks.Remove(section.name);
                for (int i = 0; i < sharedDestroyers.Count; i++)
                    sharedDestroyers[i].SectionDestroyed(section.databaseReference.sectionID);
            }
        }

        /// <summary>
        /// Registers the section under its name unless that name is already taken, then disables it
        /// and moves it into the loaded-sections folder. Pending callbacks for the name run in
        /// request order and are then removed. A section with no pending request is recorded as an
        /// original section.
        /// </summary>
        internal void OnLevelSectionStart(LevelSection section)
        {
            if (!sectionsInScene.ContainsKey(section.name))
            {
                sectionsInScene.Add(section.name, section);
            }

            section.gameObject.SetActive(false);
            OrganizeSceneHierachy.MoveToLoadedSections(section.gameObject);

            if (sectionLoadedCallbacks.ContainsKey(section.name))
            {
                // Possibly a race condition here? Some other section might call Application.LoadLevelAdditiveAsync() and start
                // loading the same section that this section callback will load. Might want to not remove the from 
                // sectionLoadedCallbacks Dictionary after this invocation, but instead in the section after the call above
                for (int i = 0; i < sectionLoadedCallbacks[section.name].Count; i++)
                {
                    // Null entries come from requests made without a callback.
                    if (sectionLoadedCallbacks[section.name][i] != null)
                        sectionLoadedCallbacks[section.name][i](section);
                }

                sectionLoadedCallbacks.Remove(section.name);
            }
            else
            {
                Debug.Log("originalSectionsInScene added " + section.databaseReference.sectionID, section);
                originalSectionsInScene.Add(section.databaseReference.sectionID);
            }
        }
    }
}
