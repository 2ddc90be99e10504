/// <summary>
/// The player's rings and red star rings as the server last gave them, split into those got free
/// and those bought.
/// </summary>
public class RingStorage
{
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
