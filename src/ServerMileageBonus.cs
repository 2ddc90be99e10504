/// <summary>
/// The bonus the mileage course gives the next run: more score or more rings, by a value.
/// </summary>
public class ServerMileageBonus
{
	public enum emBonusType
	{
		Score	= 0,
		Ring	= 1,
	}

	public emBonusType? m_type;
	public int m_value;
}
