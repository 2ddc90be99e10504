using System.Collections.Generic;

/// <summary>
/// Where the player is on the mileage course: its maps, the map and distance now and before the
/// last run, the distance run in all, the rewards met on the way, the friends along it and the
/// bonus the next run gets.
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
	public List<ServerMileageFriendEntry> friendList = new List<ServerMileageFriendEntry>();
	public ServerMileageBonus gameBonus = new ServerMileageBonus();

	public void CopyTo( ServerMileageState to )
	{
		to.mapList			= new List<ServerMileageMap>( mapList );
		to.currentMapIndex	= currentMapIndex;
		to.currentDistance	= currentDistance;
		to.prevMapIndex		= prevMapIndex;
		to.prevDistance		= prevDistance;
		to.totalDistance	= totalDistance;
		to.incentiveList	= new List<ServerMileageIncentive>( incentiveList );
		to.friendList		= new List<ServerMileageFriendEntry>( friendList );
		to.gameBonus		= gameBonus;
	}
}
