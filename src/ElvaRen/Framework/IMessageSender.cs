namespace ElvaRen.Framework
{
	/// <summary>
	/// The untyped face of a Sender&lt;T&gt;, so MessageSystem can keep every sender in one list and
	/// deliver queued sends without knowing T.
	/// </summary>
	public interface IMessageSender
	{
		bool HasQueue { get; }

		bool HasCallbacks();

		void Reset();

		void SendNextQueued();

		void SendNextQueued(int entityId);

		void SendMessage();

		void SendMessage(int entityId);
	}
}
