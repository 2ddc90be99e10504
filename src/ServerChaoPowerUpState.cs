/// <summary>
/// How far one chao has been powered up, and what the next power up costs.
/// </summary>
public class ServerChaoPowerUpState
{
	public int chaoId { get; set; }
	public int powerUpLevel { get; set; }
	public ServerItemState[] costTokenData { get; set; }	// tokens the next power up takes
	public bool powerUpAvailable { get; set; }				// the player can pay for it
	public int numCostRedstar { get; set; }					// red star rings it takes besides, or 0

	public void CopyTo( ServerChaoPowerUpState to )
	{
		to.chaoId		= chaoId;
		to.powerUpLevel	= powerUpLevel;
		to.costTokenData	= costTokenData;
		to.powerUpAvailable	= powerUpAvailable;
		to.numCostRedstar	= numCostRedstar;
	}
}
