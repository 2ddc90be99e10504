/// <summary>
/// A friend on the mileage course: who, and how far along the whole course.
/// </summary>
public class ServerMileageFriendEntry
{
	public string m_name;
	public int m_distance;
}
