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
	/// The kind of chao wheel spin; the server takes it as this number, and the chao roulette's
	/// buttons are in this order.
	/// </summary>
	public enum ChaoSpinType
	{
		Normal	= 0,
		Special	= 1,
		RSR		= 2,
	}

	/// <summary>
	/// How a number the server gives reads: as it is, or as a coefficient in thousandths.
	/// </summary>
	public enum NumType
	{
		Number		= 0,
		Coefficient	= 1,
	}
}
