using System.Collections.Generic;

/// <summary>
/// One map of the mileage course, with its points.
/// </summary>
public class ServerMileageMap
{
	public List<ServerMileageEvent> EventList { get; set; }

	public ServerMileageMap()
	{
		EventList = new List<ServerMileageEvent>();
	}
}
