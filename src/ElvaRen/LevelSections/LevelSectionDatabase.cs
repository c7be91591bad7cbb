/*
 * A singleton holds the game's level section entries. activeSections is serialized; allSections is
 * marked NonSerialized and is not filled in this class. Named fields mark the pitstop and tutorial
 * entries. The lookup methods search by ID or return copies with the four pitstops optionally
 * removed. After a sync from the "Miscellaneous" syncer, levels listed in
 * TweakableData.DisallowedLevels are dropped from activeSections.
 */
using System;
using ElvaRen.Framework;
using System.Collections.Generic;
using UnityEngine;

namespace ElvaRen.LevelSections
{
	public class LevelSectionDatabase : MonoRSCSingleton<LevelSectionDatabase, LevelSectionDatabase.Creator>
	{
		public List<LevelSectionDatabaseEntry> activeSections = new List<LevelSectionDatabaseEntry>();
		[NonSerialized]
		public List<LevelSectionDatabaseEntry> allSections = new List<LevelSectionDatabaseEntry>();

		public LevelSectionDatabaseEntry introPitstop;
		public LevelSectionDatabaseEntry startRunPitstop;
		public LevelSectionDatabaseEntry pitStopA;
        public LevelSectionDatabaseEntry pitStopB;
        public LevelSectionDatabaseEntry tutorialMovement;
		public LevelSectionDatabaseEntry tutorialAttacking;
		public List<DesignPassType> DesignPassesInBuild = new List<DesignPassType>();

		public struct Creator : SingletonCreator
		{
			string SingletonCreator.ResourcePath
			{
				get { return "Core/RSC_LevelSectionDatabase"; }
			}
		}

		override protected void Awake()
		{
			base.Awake();
			OrganizeSceneHierachy.MoveToPermanentFrameworkFolder(base.gameObject);

			MessageSystem.Register<ElvaRen.Messages.DataSyncMessages.SyncDone>(OnOfferSyncDone);
		}

		override protected void OnDestroy()
		{
			base.OnDestroy();
		}

		private void OnOfferSyncDone(ElvaRen.Messages.DataSyncMessages.SyncDone signal)
		{
			// Only the syncer named "Miscellaneous" is handled; a null or empty disallowed list
			// leaves activeSections unchanged.
			if (signal.Syncer.name != "Miscellaneous")
				return;

			if (TweakableData.Instance.DisallowedLevels == null || TweakableData.Instance.DisallowedLevels.Length <= 0)
				return;

			// Matches on the entry's asset name, not its sectionID, and the removal lasts for this
			// instance.
			activeSections.RemoveAll(s => System.Linq.Enumerable.Contains(TweakableData.Instance.DisallowedLevels, s.name));
		}
		
		/// <summary>
		/// Linear search over allSections, not activeSections. Returns the first entry with a
		/// matching ID, or null.
		/// </summary>
		public LevelSectionDatabaseEntry GetSectionEntry(string sectionID)
		{
			foreach (var entry in allSections)
			{
				if(entry.sectionID == sectionID)
				{
					return entry;
				}
			}

			return null;
		}

		public List<LevelSectionDatabaseEntry> GetAllSectionEntries(bool excludePitstops)
		{
			// Copies the list, so callers can change the result without touching the database.
			// Remove drops only the first occurrence, and does nothing for null or absent entries.
			// Tutorial entries are kept.
			List<LevelSectionDatabaseEntry> allSectionsWithoutPitstops = new List<LevelSectionDatabaseEntry>(allSections);
			if(excludePitstops)
			{
				allSectionsWithoutPitstops.Remove(pitStopA);
				allSectionsWithoutPitstops.Remove(pitStopB);
				allSectionsWithoutPitstops.Remove(introPitstop);
				allSectionsWithoutPitstops.Remove(startRunPitstop);
			}

			return allSectionsWithoutPitstops;
		}

		public List<LevelSectionDatabaseEntry> GetActiveSectionEntries(bool excludePitstops)
		{
			List<LevelSectionDatabaseEntry> activeSectionsWithoutPitstops = new List<LevelSectionDatabaseEntry>(activeSections);
			if (excludePitstops)
			{
				activeSectionsWithoutPitstops.Remove(pitStopA);
				activeSectionsWithoutPitstops.Remove(pitStopB);
				activeSectionsWithoutPitstops.Remove(introPitstop);
				activeSectionsWithoutPitstops.Remove(startRunPitstop);
			}

			return activeSectionsWithoutPitstops;
		}
	}
}
