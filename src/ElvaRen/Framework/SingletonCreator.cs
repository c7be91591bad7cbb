/*
 * Declares the SenderType enum and an interface exposing a read-only ResourcePath string.
 */
using ElvaRen.Framework;

namespace ElvaRen.Framework {
	public enum SenderType {
		Simple,
		Small
	}

	public interface SingletonCreator {
		string ResourcePath {
			get;
		}
	}
}
