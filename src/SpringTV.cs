/// <summary>
/// The spring panel that sends the runner to the next stage. Its types follow the order of the
/// stage table's six odds (DbCtrStageChange) and of the HUD's panel icons (StageCountHUD).
/// </summary>
public class SpringTV
{
	public enum Type
	{
		Spikes,
		Mines,
		Enemies,
		Bank,
		RingLoop,
		PearlLoop,
	}
}
