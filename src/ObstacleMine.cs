/// <summary>
/// Stand-in for the runner's mine (the runner is not in this repository): a hazard on a lane.
/// </summary>
public class ObstacleMine : Hazard
{
}
