/// <summary>
/// The red star rings the server gives the player for a reason; the client tells the player of
/// each reward when it is given.
/// </summary>
public class StarRingsRewards
{
	/// <summary>
	/// Why the rings are given; the values run from 0 up, one dialog each.
	/// </summary>
	public enum Reason
	{
		Returning,		// the player came back to the game
	}

	/// <summary>
	/// Gives the reward for the reason: its dialog tells the player.
	/// </summary>
	public static void Reward(Reason reason)
	{
		Dialog_StarRingReward.Display(reason);
	}
}
