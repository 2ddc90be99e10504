/// <summary>
/// One kind of energy boost the server offers.
/// </summary>
public class ServerEnergyBoostData
{
	public int m_type;
}
