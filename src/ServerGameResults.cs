/// <summary>
/// The results of a run, as a screen posts them; until the run sets its values they are all 0.
/// </summary>
public class ServerGameResults : INTzlQbhnv
{
	public ServerGameResults( bool isSuspended ) : base( isSuspended )
	{
	}
}
