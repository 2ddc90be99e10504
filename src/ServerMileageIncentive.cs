/// <summary>
/// A reward met on the mileage map during a run: a number of one item.
/// </summary>
public class ServerMileageIncentive
{
	public int m_itemId;
	public int m_num;
}
