/// <summary>
/// A set of ItemCategory bits held as a plain mask; ItemType.IsCategory compares it through int.
/// </summary>
[System.Flags]
public enum ItemCategoryMask
{
}
