/// <summary>
/// One chao as the player holds it.
/// </summary>
public class ServerChaoState : ServerChaoData
{
	/// <summary>
	/// Where the chao goes with the player; the server takes it as this number.
	/// </summary>
	public enum ChaoDealing
	{
		None	= 0,
		Leader	= 1,
		Sub		= 2,
	}

	public ServerChaoState()
	{
	}

	/// <summary>
	/// A chao of that data that goes with no one, as a friend's rental chao is shown.
	/// </summary>
	public ServerChaoState( ServerChaoData data )
		: base( data )
	{
	}

	/// <summary>
	/// A chao of that data that goes with the player as dealt, with the friends invited toward it.
	/// </summary>
	public ServerChaoState( ServerChaoData data, ChaoDealing dealing, int numInvite )
		: base( data )
	{
		Dealing = dealing;
		NumInvite = numInvite;
	}

	public int NumInvite { get; set; }			// friends invited toward this chao
	public ChaoDealing Dealing { get; set; }	// leader, sub or neither, from the player's chao ids
}
