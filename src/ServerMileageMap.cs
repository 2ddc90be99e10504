using System.Collections.Generic;

/// <summary>
/// One map of the mileage course, with its points: where it stands in the world (Location), the
/// land and road of each of its 3x3 chips, and the distance its display starts at.
/// </summary>
public class ServerMileageMap
{
	public List<ServerMileageEvent> EventList { get; set; }
	public int Location { get; set; }
	public int[] LandData { get; set; }
	public int[] MapData { get; set; }
	public int StartDistance { get; set; }

	public ServerMileageMap()
	{
		EventList = new List<ServerMileageEvent>();
	}

	public int GetStartDistance()
	{
		return StartDistance;
	}

	/// <summary>
	/// The distance of the map's one Goal event, 0 when it has none.
	/// </summary>
	public int GetGoalDistance()
	{
		ServerMileageEvent goal = EventList.Find( ev => ev.EventType == ServerMileageEvent.emEventType.Goal );
		return ( goal != null ) ? goal.Distance : 0;
	}
}
