/// <summary>
/// A reward met on the mileage map during a run.
/// </summary>
public class ServerMileageIncentive
{
}
