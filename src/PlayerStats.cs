/*
 * Serializable record of player totals and per-run bests, plus the names of visited sections; it
 * holds no logic, and SectionsVisited starts empty rather than null.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using ElvaRen.Framework;

[Serializable]
public class PlayerStats
{
	#region public runtime variables
	public int HighestMultiplier;
	public int MostEyesEatenInRun;
	public int TotalEggsStolen;
	public int TotalHammersGiven;
	public int MostEyesPoppedWithBomb;
	public int MostEyesRippedInBezerk;
	public int MostDamageTakenInOneRun;
	public int TotalDeaths;
    public List<string> SectionsVisited = new List<string>();
    #endregion public variables
}
