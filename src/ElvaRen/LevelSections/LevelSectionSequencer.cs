using System.Collections.Generic;
using System.Linq;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.SectionMessages;
using ElvaRen.Tentacles2Touch;
using UnityEngine;

namespace ElvaRen.LevelSections
{
    /// <summary>
    /// Loads a sprint's sections, lines them up end to start between the pitstops, sets rising
    /// difficulty and builds one camera path. All state is static, so one setup runs at a time.
    /// </summary>
    public class LevelSectionSequencer
    {
        public delegate void SectionsSetupDone();
        private static SectionsSetupDone sectionsSetupDone;
        private static System.Action sectionLoadingDone;

        private static Transform m_origin;
        private static LevelSection m_currentPitstop;
        private static LevelSection m_endPitstop;
        private static List<LevelSection> m_suspendedSections;
        private static bool m_suspedFinalize;
        private static bool m_finalizeWasCalled;

        /// <summary>
        /// With suspendFinalize set, the caller must call FinalizeSprintSetup itself once loading
        /// is done.
        /// </summary>
        public static void LoadAndSetupSections(LevelSection currentPitstop, LevelSection endPitstop, Transform origin
            , SprintData sprintData, System.Action sectionsLoadedCallback
            , SectionsSetupDone sectionsSetupDoneCallback, bool suspendFinalize)
        {
            m_suspedFinalize = suspendFinalize;
            m_origin = origin;
            m_currentPitstop = currentPitstop;
            m_endPitstop = endPitstop;
            m_finalizeWasCalled = false;

            currentSprintData = sprintData;
            sectionsSetupDone = sectionsSetupDoneCallback;
            sectionLoadingDone = sectionsLoadedCallback;

            // Synchronous load, so SectionsLoaded may run before SprintDataLoaded is sent.
            MonoSingleton<LevelSectionsLoader>.Instance.LoadCollectionOfSectionsIntoScene(sprintData.entries, SectionsLoaded);
            MessageSystem.Send(new SprintDataLoaded(sprintData), null);
        }

        private static void SectionsLoaded(List<LevelSection> sections)
        {
            m_suspendedSections = sections;
            for (int i = 0; i < m_suspendedSections.Count; i++)
            {
                if (m_suspendedSections[i] == null)
                    Debug.LogError("SectionsLoaded: Section was null ");
            }

            if (sectionLoadingDone != null)
            {
                sectionLoadingDone();
                sectionLoadingDone = null;
            }

            if (!m_suspedFinalize)
                FinalizeSprintSetup();
        }

        public static void FinalizeSprintSetup()
        {
            // Guards against a second finalize for the same setup; LoadAndSetupSections resets it.
            if (m_finalizeWasCalled)
                return;

            m_finalizeWasCalled = true;

            var sections = new List<LevelSection>();
            if (m_currentPitstop != null)
                sections.Add(m_currentPitstop);

            sections.AddRange(m_suspendedSections);

            if (m_endPitstop != null)
                sections.Add(m_endPitstop);

            // Order is start pitstop, sprint sections, end pitstop; a null section from loading
            // stays in the list.
            SetupSectionsAndPath(sections, m_origin, currentSprintData.GameplayStartDuration);

            if (sectionsSetupDone != null)
            {
                sectionsSetupDone();
                sectionsSetupDone = null;
            }
        }


        // Sections must be ordered from first to last
        public static void SetupSectionsAndPath(List<LevelSection> sections, Transform origin, int gameplayStartDuration)
        {
            LineupSections(sections, origin, gameplayStartDuration);
            StringTogetherNewMainPath(sections);
        }

        private static void LineupSections(List<LevelSection> sections, Transform origin, int gameplayStartDuration)
        {
            if (sections.Count > 0)
            {
                var ids = string.Empty;
                var idsList = new List<LevelSectionDatabaseEntry>();
                for (int i = 0; i < sections.Count; i++)
                {
                    idsList.Add(sections[i].databaseReference);
                    ids += sections[i] + "\n";
                }
            }

            MonoSingleton<LevelSectionsLoader>.Instance.SetActiveSectionsInScene(sections);

            // Each section is aligned to the end node of the one before, so alignment must go
            // front to back.
            sections[0].AlignFrom(origin, false);
            for (int i = 0; i < sections.Count - 1; i++)
            {
                sections[i].nextSection = sections[i + 1];
                sections[i + 1].AlignFrom(sections[i].endNode.transform, true);
            }

            sections[sections.Count - 1].nextSection = null;

            // Set Difficulty
            int diff = gameplayStartDuration;
            for (int i = 0; i < sections.Count; i++)
            {
                sections[i].SetDifficulty(diff);
                diff += (int)(sections[i].gameplayDuration * SprintTier.CurrentTier.PerSectionDifficultyModifier);
            }

            MonoSingleton<EggsAndHammers>.Instance.RandomizePickupsInSections(sections);
        }

        static SprintData currentSprintData = null;

        private static void StringTogetherNewMainPath(List<LevelSection> sections)
        {
            GameObject pathObj = new GameObject();
            CurveNode prev = null;
            List<CurveNode> nodes = new List<CurveNode>();
            for (int i = 0; i < sections.Count; i++)
            {
                CurveNode node = sections[i].startNode;
                // The last node of each section is not copied, so consecutive sections join with
                // no duplicate where one ends and the next starts.
                while (node != null && node.nextNode != null)
                {
                    CurveNode n = (CurveNode)Object.Instantiate(node, node.transform.position, node.transform.rotation);
                    nodes.Add(n);
                    n.transform.parent = pathObj.transform;
                    // Read the source's next node before relinking, since n is a copy that still
                    // points at the source chain.
                    node = node.nextNode; // do this before updating n.nextNode

                    if (prev != null)
                    {
                        prev.nextNode = n;
                    }

                    prev = n;
                }
            }
            for (int i = 0; i < nodes.Count; i++)
            {
                nodes[i].Init();
            }
            if (nodes.Count == 0)
            {
                Debug.LogException(new System.Exception("No camera nodes present! Sections: " + string.Concat(sections.Select((s) => s.name + " ").ToArray())));
            }
            CurveNodePath np = pathObj.AddComponent<CurveNodePath>();
            pathObj.name = "NewMainPath";
            OrganizeSceneHierachy.MoveToGameplayFolder(pathObj.gameObject);
            // nodes[0] throws when no nodes were found, right after the exception above is logged.
            np.Initialize(nodes[0]);
            CameraPathHandler.Instance.SetNewMainPath(np);
        }
    }
}
