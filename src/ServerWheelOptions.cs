using UnityEngine;

/// <summary>
/// The item wheel: the items on its segments, how many of each, the segment last won, the cost
/// of a spin and the roulette tokens held, each a free spin.
/// </summary>
public class ServerWheelOptions
{
	/// <summary>
	/// The wheel's rank, which the jackpot call-out shows in its colours.
	/// </summary>
	public enum WheelRank
	{
		Normal,
		Big,
		Super,
	}

	public int[] m_items = new int[0];
	public int[] m_itemQuantities = new int[0];
	public int m_itemWon;
	public int m_spinCost;
	public int m_numRouletteToken;
	public int m_numRemaining;		// spins left today
	public int m_numJackpotRing;		// the rings the jackpot holds
	public WheelRank m_rouletteRank;

	public void CopyTo( ServerWheelOptions to )
	{
		to.m_items			= (int[])m_items.Clone();
		to.m_itemQuantities	= (int[])m_itemQuantities.Clone();
		to.m_itemWon		= m_itemWon;
		to.m_spinCost		= m_spinCost;
		to.m_numRouletteToken	= m_numRouletteToken;
		to.m_numRemaining	= m_numRemaining;
		to.m_numJackpotRing	= m_numJackpotRing;
		to.m_rouletteRank	= m_rouletteRank;
	}

	/// <summary>
	/// The spins the player can make for free: one for each roulette token held.
	/// </summary>
	public int GetFreeNum()
	{
		return m_numRouletteToken;
	}

	public void Dump()
	{
		Debug.Log( string.Format( "WheelOptions: items [{0}], quantities [{1}], won segment {2}, spin cost {3}",
			string.Join( ", ", m_items ), string.Join( ", ", m_itemQuantities ), m_itemWon, m_spinCost ) );
	}
}
