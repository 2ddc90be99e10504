/// <summary>
/// A chao wheel: the normal one, or the one paid with red star rings.
/// </summary>
public class ServerChaoWheelOptions
{
	public void CopyTo( ServerChaoWheelOptions to )
	{
	}
}
