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

	public int NumInvite { get; set; }			// friends invited toward this chao
}
