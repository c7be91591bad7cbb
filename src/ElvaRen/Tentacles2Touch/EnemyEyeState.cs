/*
 * Eye expression states numbered 0 to 12, with Invalid set apart at 9999.
 */
namespace ElvaRen.Tentacles2Touch {
	public enum EnemyEyeState {
		Normal,
		Angry,
		Surprise,
		Sad,
		AngrySad,
		BigSupprise,
		Shy,
		Closed,
		Ok,
		Whatever,
		SuperAngry,
		OhReally,
		RippedOut,
    Invalid = 9999
	}
}
