/// <summary>
/// The bonus the mileage course gives the next run.
/// </summary>
public class ServerMileageBonus
{
}
