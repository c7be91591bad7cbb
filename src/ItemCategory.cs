/// <summary>
/// What an item is. Each value is its own bit, so an ItemList or filter can match several
/// categories at once (ItemType.IsCategory tests for any overlap).
/// </summary>
[System.Flags]
public enum ItemCategory
{
	None = 0,
	Gold = 1 << 0,
	Life = 1 << 1,
	AmmoPack = 1 << 2,
	PowerResource = 1 << 3,
	ReviveToken = 1 << 4,
	Temporary = 1 << 5,
	Egg = 1 << 6,
	Hammer = 1 << 7,
	Body = 1 << 8,
	Eye = 1 << 9,
	Tentacle = 1 << 10,
	Trail = 1 << 11,
	BombUpgrade = 1 << 12,
	ShieldUpgrade = 1 << 13,
	BezerkUpgrade = 1 << 14,
}
