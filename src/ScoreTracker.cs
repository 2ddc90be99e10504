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
	/// What the energy spent on the run multiplies the score by, in thousandths: 1000 is no boost.
	/// </summary>
	public static int EnergyBoost { get; set; } = 1000;
}
