using System.Collections.Generic;

/// <summary>
/// Where the player is on the mileage course: its maps, the map and distance now and before the
/// last run, the distance run in all, and the rewards met on the way.
/// </summary>
public class ServerMileageState
{
	public List<ServerMileageMap> mapList = new List<ServerMileageMap>();
	public int currentMapIndex;
	public int currentDistance;
	public int prevMapIndex;
	public int prevDistance;
	public long totalDistance;
	public List<ServerMileageIncentive> incentiveList = new List<ServerMileageIncentive>();

	public void CopyTo( ServerMileageState to )
	{
		to.mapList			= new List<ServerMileageMap>( mapList );
		to.currentMapIndex	= currentMapIndex;
		to.currentDistance	= currentDistance;
		to.prevMapIndex		= prevMapIndex;
		to.prevDistance		= prevDistance;
		to.totalDistance	= totalDistance;
		to.incentiveList	= new List<ServerMileageIncentive>( incentiveList );
	}
}
