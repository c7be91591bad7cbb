namespace Lift.Infrastructure
{
	public enum SaveLoadResult
	{
		Ok,
		ErrorContainerDoesNotExist,
		/// <summary>
		/// The container exists but holds nothing readable.
		/// </summary>
		ErrorCorrupt
	}
}
