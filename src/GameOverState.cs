/// <summary>
/// The game over of a run: what the continue screen asks the server with.
/// </summary>
public class GameOverState
{
	private static readonly GameOverState s_instance = new GameOverState();

	public static GameOverState Instance
	{
		get { return s_instance; }
	}

	/// <summary>
	/// The continues the player has used in the current run, as the server counts them.
	/// </summary>
	public int NumContinuesUsed()
	{
		return ServerInterface.PlayerState.m_numContinuesUsed;
	}
}
