using ElvaRen.Framework;

public partial class JointResetter
{
	/// <summary>
	/// Snaps every JointResetter's rigs back to their starting poses.
	/// </summary>
	public struct ResetRigs : Message
	{
	}
}
