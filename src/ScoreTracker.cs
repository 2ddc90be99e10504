/// <summary>
/// The running values of the current run's score.
/// </summary>
public class ScoreTracker
{
	/// <summary>
	/// How far the runner has gone in this run, in metres.
	/// </summary>
	public static float SonicDistanceTravelled { get; set; }

	/// <summary>
	/// How many checkpoints the runner has passed in this run; the runner counts them.
	/// </summary>
	public static int PastCheckPoint { get; set; }

	/// <summary>
	/// The score as the screens show it, as the run counts it up.
	/// </summary>
	public static long CurrentScoreView { get; set; }

	/// <summary>
	/// The player's best score before this run.
	/// </summary>
	public static long PreviousHighScore { get; set; }

	/// <summary>
	/// What the energy spent on the run multiplies the score by, in thousandths: 1000 is no boost.
	/// </summary>
	public static int EnergyBoost { get; set; } = 1000;
}
