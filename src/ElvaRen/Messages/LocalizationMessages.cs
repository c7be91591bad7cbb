/*
 * Holds NewLanguageLoaded, a data-free message type that MessageSystem can send.
 */
using ElvaRen.Framework;

namespace ElvaRen.Framework.Localization
{
	public struct LocalizationMessages
	{
		public struct NewLanguageLoaded : Message
		{
		}
	}
}
