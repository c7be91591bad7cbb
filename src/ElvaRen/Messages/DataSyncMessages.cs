using ElvaRen.Framework;

namespace ElvaRen.Messages
{
	public partial struct DataSyncMessages
	{
		/// <summary>
		/// Sent once the downloaded sync data has been applied, or skipped when online sync is off.
		/// </summary>
		public struct SyncAllDone : Message
		{
		}
	}
}
