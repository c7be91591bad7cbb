// Stand-in for the Lift back-end library's result of a local save or load.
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
