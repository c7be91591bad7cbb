/// <summary>
/// The gear slot a vanity item fills; Body is the accessory slot.
/// </summary>
public enum VanityType
{
	Body,
	Eye,
	Tentacle,
	Trail,
}
