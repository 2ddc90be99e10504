using UnityEngine;

/// <summary>
/// The item wheel: the items on its segments, how many of each, the segment last won and the cost
/// of a spin.
/// </summary>
public class ServerWheelOptions
{
	public int[] m_items = new int[0];
	public int[] m_itemQuantities = new int[0];
	public int m_itemWon;
	public int m_spinCost;

	public void CopyTo( ServerWheelOptions to )
	{
		to.m_items			= (int[])m_items.Clone();
		to.m_itemQuantities	= (int[])m_itemQuantities.Clone();
		to.m_itemWon		= m_itemWon;
		to.m_spinCost		= m_spinCost;
	}

	public void Dump()
	{
		Debug.Log( string.Format( "WheelOptions: items [{0}], quantities [{1}], won segment {2}, spin cost {3}",
			string.Join( ", ", m_items ), string.Join( ", ", m_itemQuantities ), m_itemWon, m_spinCost ) );
	}
}
