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

	/// <summary>
	/// The boost of that kind, or null when the server offers none.
	/// </summary>
	public ServerEnergyBoostData Get( Belletra.Constants.EnergyBoost.emType type )
	{
		ServerEnergyBoostData data;
		return m_dic.TryGetValue( (int)type, out data ) ? data : null;
	}
}
