/// <summary>
/// The player's rings and red star rings as the server last gave them, split into those got free
/// and those bought, and the run's energy boost of the rings.
/// </summary>
public class RingStorage
{
	/// <summary>
	/// What the energy spent on the run multiplies the rings by, in thousandths: 1000 is no boost.
	/// </summary>
	public static int EnergyBoost { get; set; } = 1000;

	public static int BankedRingsFree
	{
		get { return ServerInterface.PlayerState.m_numRings; }
	}

	public static int BankedRingsBuy
	{
		get { return ServerInterface.PlayerState.m_numBuyRings; }
	}

	/// <summary>
	/// All the rings the player holds, free and bought.
	/// </summary>
	public static int TotalBankedRings
	{
		get { return BankedRingsFree + BankedRingsBuy; }
	}

	public static int StarRingsFree
	{
		get { return ServerInterface.PlayerState.m_numRedRings; }
	}

	public static int StarRingsBuy
	{
		get { return ServerInterface.PlayerState.m_numBuyRedRings; }
	}
}
