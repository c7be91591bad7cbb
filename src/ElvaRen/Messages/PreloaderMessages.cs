/*
 * Holds PreloadingStarted, a data-free message; Message shares this namespace, so no using.
 */
namespace ElvaRen.Framework
{
	public struct PreloaderMessages
	{
		public struct PreloadingStarted : Message
		{
		}
	}
}
