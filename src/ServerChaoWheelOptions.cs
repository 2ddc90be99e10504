/// <summary>
/// A chao wheel: the normal one (or, in its place, the special one), or the one paid with red star
/// rings; the rarity of the chao on each of its eight slots, the cost of a spin, and whether it can
/// be spun (it cannot when it has no chao left to give).
/// </summary>
public class ServerChaoWheelOptions
{
	public int[] Rarities { get; set; } = new int[0];
	public int Cost { get; set; }
	public ServerConstants.ChaoSpinType SpinType { get; set; }
	public bool IsValid { get; set; }
	public int NumSpecialEggs { get; set; }		// special eggs got so far; ten make a free spin

	public void CopyTo( ServerChaoWheelOptions to )
	{
		to.Rarities	= (int[])Rarities.Clone();
		to.Cost		= Cost;
		to.SpinType	= SpinType;
		to.IsValid	= IsValid;
		to.NumSpecialEggs	= NumSpecialEggs;
	}
}
