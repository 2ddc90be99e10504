/// <summary>
/// Stand-in for the runner's spikes (the runner is not in this repository): a hazard on a lane.
/// </summary>
public class ObstacleSpikes : Hazard
{
}
