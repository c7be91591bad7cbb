/// <summary>
/// Something the bomb power can blow up.
/// </summary>
public interface IBombTarget
{
	int Explode();
}
