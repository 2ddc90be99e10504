using System.Collections.Generic;

/// <summary>
/// The energy boosts the server offers, one for each kind.
/// </summary>
public class ServerEnergyBoostState
{
	private Dictionary<int, ServerEnergyBoostData> m_dic = new Dictionary<int, ServerEnergyBoostData>();

	/// <summary>
	/// A boost of a kind already held replaces it.
	/// </summary>
	public void Regist( ServerEnergyBoostData data )
	{
		m_dic[data.m_type] = data;
	}
}
