/*
 * Posts audio events when the number of active creatures crosses two thresholds, and picks a
 * random music entry unlocked for the current sprint tier whenever Lemmy spawns. Creature-count
 * events switch off when a pitstop approach starts and switch back on a short delay after either
 * pitstop exit. Update runs both the delay timer and the threshold checks each frame. Boolean
 * flags record which "on" events are active, so each "on" is later matched by exactly one "off".
 */
using System;
using System.Collections.Generic;
using ElvaRen.Framework;
using ElvaRen.Messages.Tentacles2Touch;
using UnityEngine;

namespace ElvaRen.Tentacles2Touch
{
	public class MusicAndSFXHandler : MonoBehaviour
	{		
		#region Messages Vars
		
		private bool _mediumCreatureCountActive;
		[SerializeField] private FabricAudioEventTrigger _mediumCreatureCountOn = null;
		[SerializeField] private FabricAudioEventTrigger _mediumCreaturesCountOff = null;
		
		private bool _highCreatureCountActive;
		[SerializeField] private FabricAudioEventTrigger _highCreatureCountOn = null;
		[SerializeField] private FabricAudioEventTrigger _highCreatureCountOff = null;
		#endregion
		
		#region Music Vars
		
		[SerializeField] public MusicEntry[] _musicEntries;
		private MusicEntry _currentTrack;
		private List<MusicEntry> _availableTracks = new List<MusicEntry>();
		
		public Fabric.SequenceComponent MusicSequenceComponent;
		#endregion
		
		[SerializeField] private int _mediumCreatureCount = 5;
		[SerializeField] private int _highCreatureCount = 5;
		private bool _creatureCountMessagesEnabled;

		/// <summary>
		/// -1 means no reactivation is pending; 0 or more counts seconds since a pitstop exit.
		/// </summary>
		private float _reactivateCreatureCountMessagesTime = -1f;
		[SerializeField] private float _reactivateCreatureCountMessagesDuration = 2f;
		
		private void Start()
		{
			MessageSystem.Register<LevelMessages.StartPitStopApproach>(OnStartPitstopApproach);
			MessageSystem.Register<LevelMessages.ExitPitStop>(OnExitPitstop);
			MessageSystem.Register<LevelMessages.ExitFirstPitStop>(OnExitFirstPitstop);
			MessageSystem.Register<LemmyMessages.LemmySpawned>(OnLemmySpawn);
		}

		private void OnStartPitstopApproach(LevelMessages.StartPitStopApproach message)
		{
			// Turns off any active level right away, so no "on" event is left without its "off"
			// during the pitstop.
			_creatureCountMessagesEnabled = false;

			if (_mediumCreatureCountActive)
			{
				_mediumCreaturesCountOff.PostEvent();
				_mediumCreatureCountActive = false;
			}

			if (_highCreatureCountActive)
			{
				_highCreatureCountOff.PostEvent();
				_highCreatureCountActive = false;
			}
		}

		private void OnExitPitstop(LevelMessages.ExitPitStop message)
		{
			_reactivateCreatureCountMessagesTime = 0;
		}

		private void OnExitFirstPitstop(LevelMessages.ExitFirstPitStop message)
		{
			_reactivateCreatureCountMessagesTime = 0;
		}

		private void OnLemmySpawn(LemmyMessages.LemmySpawned message)
		{
			PickRandomTrack();
		}

		private void Update()
		{
			if (_reactivateCreatureCountMessagesTime != -1)
			{
				_reactivateCreatureCountMessagesTime += Time.deltaTime;

				// With the default 2 seconds, the events resume on the first frame at least 2
				// seconds after the exit, and the timer goes back to -1.
				if (_reactivateCreatureCountMessagesTime >= _reactivateCreatureCountMessagesDuration)
				{
					_reactivateCreatureCountMessagesTime = -1f;
					_creatureCountMessagesEnabled = true;
				}
			}
			
			UpdateCreatureCountEvents();
		}

		private void UpdateAvailableTracks()
		{
			_availableTracks.Clear();
			
			for (int i = 0; i < _musicEntries.Length; i++)
			{
				// Keeps entries unlocked at or below the current tier; entries for tiers 1, 3 and
				// 5 with current tier 3 keep the first two.
				if (_musicEntries[i].AvailableFromTier <= SprintTier.CurrentTier.TierNumber)
				{
					_availableTracks.Add(_musicEntries[i]);
				}
			}
		}

		private void SetActiveTrack(MusicEntry trackEntry)
		{
			_currentTrack = trackEntry;
		}

		private void MusicDone(double time)
		{
			PickRandomTrack();
		}

		private void PickRandomTrack()
		{			
	         UpdateAvailableTracks();
			// Random.Range with int arguments excludes the upper bound, so the index runs from 0
			// to Count - 1.
			SetActiveTrack(_availableTracks[UnityEngine.Random.Range(0, _availableTracks.Count)]);
		}
		
		private void UpdateCreatureCountEvents()
		{
			if (!_creatureCountMessagesEnabled)
			{
				return;
			}

			//Two messages are enough
			if (BaseEnemy.ActiveCreatureCount >= _mediumCreatureCount)
			{
				if (!_mediumCreatureCountActive)
				{
					_mediumCreatureCountOn.PostEvent();
					_mediumCreatureCountActive = true;
				}
			}
			else
			{
				if (_mediumCreatureCountActive)
				{
					_mediumCreaturesCountOff.PostEvent();
					_mediumCreatureCountActive = false;
				}
			}

			if (BaseEnemy.ActiveCreatureCount >= _highCreatureCount)
			{
				if (!_highCreatureCountActive)
				{
					_highCreatureCountOn.PostEvent();
					_highCreatureCountActive = true;
				}
			}
			else
			{
				if (_highCreatureCountActive)
				{
					_highCreatureCountOff.PostEvent();
					_highCreatureCountActive = false;
				}
			}
		}
	}

	[Serializable]
	public class MusicEntry
	{
		public string TrackName;
		public Fabric.AudioComponent AudioComponent;
		public int AvailableFromTier;
		}
}
