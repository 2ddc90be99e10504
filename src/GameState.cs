using UnityEngine;

/// <summary>
/// The game's mode (menu, play, pause, results). A mode starts at the first Update after it is
/// asked for, after every Start: "DisableGameState" tells the running mode, if any, to end and
/// "StartGameState" starts the next, both with the next mode. The scene starts in m_startMode.
/// The game's reset monitor lives here and is updated every frame.
/// </summary>
public class GameState : MonoBehaviour
{
	public enum Mode
	{
		Initial,
		Menu,
		Game,
		PauseMenu,
		ResultsMenu
	}

	private static GameState s_instance = null;

	[SerializeField]
	private Mode m_startMode = Mode.Menu;

	private Mode m_mode = Mode.Initial;
	private Mode m_requestedMode = Mode.Initial;
	private GameResetMonitor m_resetMonitor = null;

	/// <summary>
	/// The running mode; Initial before the first starts, or with no GameState in the scene.
	/// </summary>
	public static Mode GetMode()
	{
		return (s_instance != null) ? s_instance.m_mode : Mode.Initial;
	}

	/// <summary>
	/// Ends the running mode and starts the given one from its beginning.
	/// </summary>
	public static void RequestReset(Mode mode)
	{
		s_instance.m_requestedMode = mode;
	}

	private void Awake()
	{
		s_instance = this;
		m_requestedMode = m_startMode;
		m_resetMonitor = new GameResetMonitor();
	}

	private void OnDestroy()
	{
		if (s_instance == this)
		{
			s_instance = null;
		}
	}

	private void Update()
	{
		if (m_requestedMode != Mode.Initial)
		{
			Mode nextMode = m_requestedMode;
			m_requestedMode = Mode.Initial;
			if (m_mode != Mode.Initial)
			{
				EventDispatch.GenerateEvent("DisableGameState", nextMode);
			}
			m_mode = nextMode;
			EventDispatch.GenerateEvent("StartGameState", nextMode);
		}
		m_resetMonitor.Update();
	}
}
