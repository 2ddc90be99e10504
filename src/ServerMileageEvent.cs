/// <summary>
/// One point on a mileage map: what happens there and how far into the map it is.
/// </summary>
public class ServerMileageEvent
{
	public enum emEventType
	{
		Incentive	= 0,
		Hint		= 1,
		BeginBonus	= 2,
		EndBonus	= 3,
		Goal		= 4,
	}

	public emEventType EventType { get; set; }
	public int Distance { get; set; }
	public int Content { get; set; }					// the item of an incentive, the hint's number, the bonus's emBonusType
	public int Num { get; set; }						// how many, or how much of the bonus
	public ServerConstants.NumType NumType { get; set; }	// how Num reads
}
