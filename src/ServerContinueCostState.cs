using System.Collections.Generic;

/// <summary>
/// The continue costs: those the app parameters give, else the cost the application ships with.
/// </summary>
public class ServerContinueCostState
{
	/// <summary>
	/// The red star rings of a continue while no app parameter gives it.
	/// </summary>
	public const int DefaultCost = 5;

	private Dictionary<ServerContinueCost.Type, ServerContinueCost> m_dic = new Dictionary<ServerContinueCost.Type, ServerContinueCost>();

	/// <summary>
	/// A cost of a kind already held replaces it.
	/// </summary>
	public void Regist( ServerContinueCost cost )
	{
		m_dic[cost.type] = cost;
	}

	public ServerContinueCost GetContinueCost( ServerContinueCost.Type type )
	{
		ServerContinueCost cost;
		return m_dic.TryGetValue( type, out cost ) ? cost : new ServerContinueCost( type, DefaultCost );
	}
}
