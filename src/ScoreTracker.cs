/// <summary>
/// The running values of the current run's score.
/// </summary>
public class ScoreTracker
{
	/// <summary>
	/// How far the runner has gone in this run, in metres.
	/// </summary>
	public static float SonicDistanceTravelled { get; set; }
}
