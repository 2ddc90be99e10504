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
	/// Whether a GameState runs the scene: the runner's track environment.
	/// </summary>
	public static bool IsAvailable
	{
		get { return s_instance != null; }
	}

	/// <summary>
	/// How many times the runner came back in this run.
	/// </summary>
	public static int ResurrectCount { get; private set; }

	/// <summary>
	/// Whether the last spurt has come in this run.
	/// </summary>
	public static bool IsLastSpurt { get; set; }

	/// <summary>
	/// Whether the pause menu shows the continue screen of a game over.
	/// </summary>
	public static bool IsContinueScreen { get; private set; }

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

	/// <summary>
	/// The runner died: it comes back at once with an automatic respawn, is offered the continue
	/// screen when a respawn is allowed, and otherwise the game finishes and the results show.
	/// </summary>
	public static void RequestGameOver(bool allowRespawn, bool autoRespawn)
	{
		if (autoRespawn)
		{
			Resurrect();
		}
		else if (allowRespawn)
		{
			IsContinueScreen = true;
			RequestReset(Mode.PauseMenu);
		}
		else
		{
			FinishGame();
		}
	}

	private static void Resurrect()
	{
		++ResurrectCount;
		EventDispatch.GenerateEvent("OnSonicResurrection");
	}

	private static void FinishGame()
	{
		PlayerStats.RecordRun();
		EventDispatch.GenerateEvent("OnGameFinished");
		RequestReset(Mode.ResultsMenu);
	}

	private void Event_OnContinueGameOk()
	{
		IsContinueScreen = false;
		RequestReset(Mode.Game);
		Resurrect();
	}

	private void Event_OnContinueGameCancel()
	{
		IsContinueScreen = false;
		FinishGame();
	}

	private void Awake()
	{
		s_instance = this;
		m_requestedMode = m_startMode;
		m_resetMonitor = new GameResetMonitor();
		EventDispatch.RegisterInterest("OnContinueGameOk", this);
		EventDispatch.RegisterInterest("OnContinueGameCancel", this);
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
			// A game started from anywhere but the pause menu is a new run.
			if (nextMode == Mode.Game && m_mode != Mode.PauseMenu)
			{
				ResurrectCount = 0;
				IsLastSpurt = false;
				ScoreTracker.Reset();
				RingStorage.Reset();
				PlayRatingScore.ResetRingCount();
				PlayRatingScore.ResetEnemyCount();
				PlayRatingScore.ResetAerialCount();
				PlayRatingScore.ResetStarCount();
			}
			m_mode = nextMode;
			EventDispatch.GenerateEvent("StartGameState", nextMode);
		}
		m_resetMonitor.Update();
	}
}
