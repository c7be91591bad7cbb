/*
 * Horizontal eye placement: Left is 0, Center 1, Right 2.
 */
namespace ElvaRen.Tentacles2Touch {
	public enum EyePosition {
		Left,
		Center,
		Right
	}
}
