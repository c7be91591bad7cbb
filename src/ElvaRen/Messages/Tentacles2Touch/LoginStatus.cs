/*
 * Enum of login outcomes, with LoginSuccess as its only member.
 */
using ElvaRen.Tentacles2Touch;

namespace ElvaRen.Messages.Tentacles2Touch {
	public enum LoginStatus {
		LoginSuccess,
	}
}
