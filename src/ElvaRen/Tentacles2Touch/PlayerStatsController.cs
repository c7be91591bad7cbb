/*
 * Builds a fixed list of four stat rows under a grid and fills their values from the saved player
 * stats each time the object is enabled. Awake creates the rows and sets their names. OnEnable,
 * which Unity calls after Awake, then writes the values by the same index.
 */
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.SocialMessages;
using Assets.Code.Framework.Social;
using ElvaRen.Framework.Localization;
using ElvaRen.LevelSections;
using UnityEngine;
using System.Collections.Generic;

namespace ElvaRen.Tentacles2Touch
{
public class PlayerStatsController : MonoBehaviour {

	#region variables
	private const int NumStats = 4;
	[SerializeField] private UIGrid StatsTable;
	[SerializeField] private PlayerStatsWidget StatEntryPrefab;

	/// <summary>
	/// The index order must match between Awake and OnEnable: 0 is the highest multiplier, 1 the
	/// most eyes in one run, 2 the most eyes ripped while berserk, and 3 the most damage taken in
	/// one run.
	/// </summary>
	private List<PlayerStatsWidget> statItems = new List<PlayerStatsWidget> (NumStats);

    [SerializeField]
    private LocalizedString highestMultiplierText;
    [SerializeField]
    private LocalizedString mostEyesInOneRunText;
    [SerializeField]
    private LocalizedString mostEyesWhenBerzerkText;
    [SerializeField]
    private LocalizedString mostDamageInOneRunText;

	#endregion

	#region built-in methods
	void Awake()
	{
		for (int i = 0; i < NumStats; i++)
		{
			var item = (PlayerStatsWidget)Instantiate(StatEntryPrefab);
			statItems.Add(item);
			// Local position, scale and rotation are reset after reparenting so that the grid
			// alone places each row; Reposition then lays the rows out.
			item.transform.parent = StatsTable.transform;
			item.transform.localPosition = Vector3.zero;
			item.transform.localScale = Vector3.one;
			item.transform.localRotation = Quaternion.identity;
			// Appending the loop index gives the four rows distinct names ending in 0 to 3.
			item.name += i.ToString();
		}

        statItems[0].StatName = highestMultiplierText.Text;
        statItems[1].StatName = mostEyesInOneRunText.Text;
        statItems[2].StatName = mostEyesWhenBerzerkText.Text;
        statItems[3].StatName = mostDamageInOneRunText.Text;
		StatsTable.Reposition();
	}

	/// <summary>
	/// When there is no save game, the value labels keep whatever text they had before.
	/// </summary>
	void OnEnable () 
	{
		//query the data
		if (SessionHandler.Instance.SaveGame != null) {
			PlayerStats stats = SessionHandler.Instance.SaveGame.PlayerStats;

			int visitedSections = 0;

			for (int i = 0; i < LevelSectionDatabase.Instance.activeSections.Count; i++) {
				if (stats.SectionsVisited.Contains(LevelSectionDatabase.Instance.activeSections[i].sectionID)) {
					visitedSections++;
				}
			}

			statItems[0].StatValue = stats.HighestMultiplier.ToString();
			statItems[1].StatValue = stats.MostEyesEatenInRun.ToString ();
			statItems[2].StatValue = stats.MostEyesRippedInBezerk.ToString ();
			statItems[3].StatValue = stats.MostDamageTakenInOneRun.ToString ();
		}
	}
	#endregion
}
}
