/// <summary>
/// A chao wheel: the normal one, or the one paid with red star rings; the cost of a spin.
/// </summary>
public class ServerChaoWheelOptions
{
	public int Cost { get; set; }
	public int NumSpecialEggs { get; set; }		// special eggs got so far; ten make a free spin

	public void CopyTo( ServerChaoWheelOptions to )
	{
		to.Cost		= Cost;
		to.NumSpecialEggs	= NumSpecialEggs;
	}
}
