using ElvaRen.Framework;

namespace ElvaRen.Tentacles2Touch
{
	/// <summary>
	/// Entity message asking a menu entry to set itself up again.
	/// </summary>
	public struct InitializeMessage : Message
	{
	}
}
