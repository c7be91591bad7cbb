/// <summary>
/// A table that can skip its layout: FastReposition lays the children out only when some were
/// added or removed since the last layout.
/// </summary>
public class UIFastTable : UITable
{
	private int laidOutChildCount = -1;

	public new void Reposition()
	{
		base.Reposition();
		laidOutChildCount = transform.childCount;
	}

	public void FastReposition()
	{
		if (transform.childCount != laidOutChildCount)
		{
			Reposition();
		}
	}
}
