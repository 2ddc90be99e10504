/// <summary>
/// A friend's chao that the player can rent: the friend, the chao, and when it can be rented again
/// (server time in seconds; 0 when it can be rented now).
/// </summary>
public class ServerChaoRentalState
{
	public string FriendId { get; set; }
	public string Name { get; set; }
	public string Url { get; set; }
	public ServerChaoData ChaoData { get; set; }
	public long NextRentalAt { get; set; }

	public bool IsRentalable
	{
		get { return NextRentalAt <= 0; }
	}

	public ServerChaoRentalState()
	{
		FriendId = string.Empty;
		Name = string.Empty;
		Url = string.Empty;
		ChaoData = new ServerChaoData();
	}
}
