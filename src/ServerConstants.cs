/// <summary>
/// Values the server and the client share.
/// </summary>
public class ServerConstants
{
	/// <summary>
	/// The kinds of item a run can take: the items 120000 to 120002 of the data.
	/// </summary>
	public const int RunModifierNum = 3;

	/// <summary>
	/// The kinds of item a run can take, in the order of their item ids.
	/// </summary>
	public enum RunModifierType
	{
		EnemyCombo,
		GoldenEnemy,
		RingStreak,
	}

	/// <summary>
	/// The kind of chao wheel spin; the server takes it as this number.
	/// </summary>
	public enum ChaoSpinType
	{
		Normal	= 0,
		RSR		= 1,
		Special	= 2,
	}
}
