/// <summary>
/// How far one chao has been powered up.
/// </summary>
public class ServerChaoPowerUpState
{
	public int chaoId { get; set; }
	public int powerUpLevel { get; set; }

	public void CopyTo( ServerChaoPowerUpState to )
	{
		to.chaoId		= chaoId;
		to.powerUpLevel	= powerUpLevel;
	}
}
