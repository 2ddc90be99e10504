/// <summary>
/// What a continue after a fall costs, by what it is paid with.
/// </summary>
public class ServerContinueCost
{
	public enum Type
	{
		SURFACE_RINGS,		// red star rings
	}

	public Type type;
	public int numItem;

	public ServerContinueCost( Type type, int numItem )
	{
		this.type = type;
		this.numItem = numItem;
	}
}
