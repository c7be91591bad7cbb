namespace ElvaRen.Framework
{
	/// <summary>
	/// Marks a struct as a message that MessageSystem can send.
	/// </summary>
	public interface Message
	{
	}
}
