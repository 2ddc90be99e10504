using System.Collections.Generic;

/// <summary>
/// What a spin of the chao wheel won: the slot it stopped on, the chao it gave, the special eggs
/// it gave and the items thrown in with them.
/// </summary>
public class ServerChaoSpinResult
{
	public int ItemWon { get; set; }		// the slot of the wheel, 0 to 7
	public List<ServerChaoData> AcquiredChaoList { get; } = new List<ServerChaoData>();
	public int NumRequiredSpEggs { get; set; }
	public List<ServerItemState> ThrowInList { get; } = new List<ServerItemState>();

	/// <summary>
	/// Whether the spin gave special eggs.
	/// </summary>
	public bool IsRequiredSpEgg
	{
		get { return NumRequiredSpEggs > 0; }
	}
}
