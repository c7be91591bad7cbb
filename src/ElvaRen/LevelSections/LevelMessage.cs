/*
 * Enums for design pass stages and for camera or tunnel connection categories.
 */
using ElvaRen.Tentacles2Touch;

namespace ElvaRen.LevelSections {
	public enum DesignPassType {
		FirstDraft,
		InternalTesting,
		DesignTweaks,
		GFX,
		PerformanceTesting,
		/// <summary>
		/// Values jump from PerformanceTesting at 4 to 6, then step by two; DONE uses int.MaxValue.
		/// </summary>
		GameplayReview = 6,
		TransgressiveTesting = 8,
		Audio = 10,
		UserTesting = 12,
		IceBox = 14,

		DONE = int.MaxValue
	}

	public enum ConnectionCategory {
		SidewaysCam,
		TopdownCam,
		Tunnel
	}
}
