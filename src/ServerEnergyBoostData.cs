/// <summary>
/// One kind of energy boost the server offers: what it multiplies by for each number of energies
/// spent on a run (1 to 5), in thousandths, and whether a campaign runs it.
/// </summary>
public class ServerEnergyBoostData
{
	public int m_type;
	public int m_effect1;
	public int m_effect2;
	public int m_effect3;
	public int m_effect4;
	public int m_effect5;
	public bool m_isCampaign;

	/// <summary>
	/// The factor for a run that spends that many energies: an effect of 1500 gives 1.5.
	/// </summary>
	public float GetBoostParam( int energyCost )
	{
		int[] effects = { m_effect1, m_effect2, m_effect3, m_effect4, m_effect5 };
		return effects[energyCost - 1] / 1000f;
	}
}
