/*
 * Displays one sprint tier as a header above a pooled list of leaderboard rows whose scores fall
 * inside that tier. Initialize resolves the tier from the serialized index, fills the name and
 * score labels, fetches the entry pool and tints the sprites. SetFromPlayer returns old entries to
 * the pool, pops one entry per row in the tier, marks which entries hold the player's new and old
 * scores, and resizes the background to fit. OnDisable is the path that returns entries to the
 * pool, so both disabling and refilling release rows.
 */
using UnityEngine;
using System.Collections.Generic;
using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch
{
	public class BrainTier : MonoBehaviour 
	{
		[SerializeField] private UILabel _name;
		[SerializeField] private UILabel _score;
		[SerializeField] private UISprite _checkmark;
		[SerializeField] private UISprite _bgScaler;
		[SerializeField] private UIGrid _leaderboardGrid;
		[SerializeField] private int _tierIndex = 0;
		[SerializeField] private UISprite[] _tintMainColor;
		[SerializeField] private UISprite[] _tintSecondaryColor;
		[SerializeField] private BrainTierData _data;

		private SprintTier _tier;
		private readonly List<BrainLeaderboardEntry> _entries = new List<BrainLeaderboardEntry>();
		private StaticPooler _pool;

		public int TierIndex
		{
			get
			{
				return _tierIndex;
			}
		}

		public void Initialize()
		{
			_tier = SprintTier.GetTierFromIndex(_tierIndex);
			
			if(_name != null)
			{
				_name.text = _tier.Name;
			}
			
			if(_score != null)
			{
				_score.text = _tier.RequiredEyesToCompleteString;
			}

			if(_pool == null)
			{
				_pool = StaticPooler.GetPool("BrainLeaderboardEntry");
			}

			for(int i=0; i<_tintMainColor.Length; ++i)
			{
				_tintMainColor[i].color = _tier.MainColor;
			}

			for(int i=0; i<_tintSecondaryColor.Length; ++i)
			{
				_tintSecondaryColor[i].color = _tier.SecondaryColor;
			}
		}

		public void OnDisable()
		{
			for(int i=_entries.Count-1; i>=0; --i)
			{
				_pool.Push(_entries[i].gameObject);
				_entries.RemoveLast();
			}
		}

		public void SetFromPlayer(LeaderboardRow newScore, List<LeaderboardRow> rows, int oldScore, ref BrainLeaderboardEntry outNewEntry, ref BrainLeaderboardEntry outOldEntry)
		{
			if(_entries.Count > 0)
			{
				// Reuses the disable path to push every current entry back to the pool, so rows
				// from an earlier call don't pile up.
				OnDisable();
			}

			// A null pool means Initialize hasn't run, so _tier would also be unset; Initialize
			// sets both.
			if(_pool == null)
			{
				Initialize();
			}

			bool isFirstTier = false;
			if(newScore != null)
			{
				// The checkmark shows once the new score reaches this tier's entry threshold; a
				// null newScore hides it.
				isFirstTier = newScore.Score >= _tier.EyesRequiredToGetToThisTier;
			}
			if(_checkmark)
			{
				_checkmark.gameObject.SetActive(isFirstTier );
			}

			foreach(LeaderboardRow row in rows)
			{
				if(_tier.IsInTier((int)row.Score))
				{
					GameObject newEntry = _pool.Pop(_leaderboardGrid.transform);
					newEntry.transform.localScale = Vector3.one;
					newEntry.SetActive(true);
					BrainLeaderboardEntry entry = newEntry.GetComponent<BrainLeaderboardEntry>();
					
					_entries.Add(entry);
					entry.SetEntry(row, row.Position, _tier.MainColor);
					
					if(newScore != null && row.Person != null)
					{
						// A row also counts as the player's when either person's "token" data
						// equals the other's Id, not only when the Ids match.
						bool rowIsOld = row.Person.GetData("token") == newScore.Person.Id;
						bool newIsOld = newScore.Person.GetData("token") == row.Person.Id;
						
						if(row.Person.Id == newScore.Person.Id || rowIsOld || newIsOld)
						{
							// The new score is tested first, so if the new and old scores are
							// equal, only outNewEntry is set from that row; the refs stay
							// unchanged when nothing matches.
							if(row.Score == newScore.Score)
							{
								outNewEntry = entry;
							}
							else if(row.Score == oldScore)
							{
								outOldEntry = entry;
							}
						}
					}
				}
			}

			// Example: 3 entries at EntryHeight 40 with MinHeight 100 give max(120, 100) = 120,
			// plus TierHeight.
			int height = Mathf.Max( _entries.Count * _data.EntryHeight, _data.MinHeight);
			height += _data.TierHeight;
			_bgScaler.height = height;
			NameEntries();
		}

		private void NameEntries()
		{
			for(int i=0; i<_entries.Count; ++i)
			{
				// The "00" format zero-pads the index, e.g. Entry_07, so the names compare in list
				// order up to 99 entries.
				_entries[i].gameObject.name = "Entry_" + i.ToString("00");
			}
			_leaderboardGrid.Reposition();
		}
	}
}
