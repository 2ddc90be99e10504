/// <summary>
/// A chao wheel: the normal one, or the one paid with red star rings; the cost of a spin.
/// </summary>
public class ServerChaoWheelOptions
{
	public int Cost { get; set; }

	public void CopyTo( ServerChaoWheelOptions to )
	{
		to.Cost		= Cost;
	}
}
