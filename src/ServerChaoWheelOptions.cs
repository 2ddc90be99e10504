/// <summary>
/// The chao wheel: the rarity of each segment and the cost of a spin.
/// </summary>
public class ServerChaoWheelOptions
{
	public int[] Rarities { get; set; }
	public int Cost { get; set; }

	public ServerChaoWheelOptions()
	{
		Rarities = new int[0];
	}

	public void CopyTo( ServerChaoWheelOptions to )
	{
		to.Rarities	= (int[])Rarities.Clone();
		to.Cost		= Cost;
	}
}
