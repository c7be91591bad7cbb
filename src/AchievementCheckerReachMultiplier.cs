/*
 * Polls the score multiplier each frame and awards once it reaches MultiplierToReach (default 8).
 */
using UnityEngine;
using ElvaRen.Framework;

public class AchievementCheckerReachMultiplier : AchievementChecker {

	public int MultiplierToReach = 8;

	private void Update() {
		if (ScoreMultiplierHandler.Instance.scoreMultiplier >= MultiplierToReach) {
			AchievementReference.AwardAchievement();

			// Deactivating the object stops further polling and repeat awards.
			gameObject.SetActive(false);
		}
	}
}
