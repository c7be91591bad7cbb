namespace ElvaRen.FFWD
{
	public static class DebugManager
	{
		/// <summary>
		/// Turns the debug menus on.
		/// </summary>
		public static bool debugActive;
	}
}
