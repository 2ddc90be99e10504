using UnityEngine;

/// <summary>
/// Stand-in for the runner's tutorial system (the runner is not in this repository).
/// The tutorials of a run: a scene that holds an enabled TutorialSystem plays the tutorial run.
/// It hands each trigger's popup its settings and the runner's controller.
/// </summary>
public class TutorialSystem : MonoBehaviour
{
	private static TutorialSystem s_instance = null;

	[SerializeField]
	private GameTutorialPopup m_popup = null;

	[SerializeField]
	private SonicController m_controller = null;

	private float m_previousDialogStartPosition = 0.0f;

	/// <summary>
	/// The scene's TutorialSystem; a run without one gets a disabled one, which is not valid.
	/// </summary>
	public static TutorialSystem instance()
	{
		if (s_instance == null)
		{
			s_instance = new GameObject("TutorialSystem").AddComponent<TutorialSystem>();
			s_instance.enabled = false;
		}
		return s_instance;
	}

	/// <summary>
	/// Whether this run is the tutorial run.
	/// </summary>
	public bool IsValid
	{
		get { return enabled; }
	}

	/// <summary>
	/// Whether the tutorial plays on the run's track, where a death takes the runner back to the
	/// last popup instead of ending the run.
	/// </summary>
	public bool isTrackTutorialEnabled()
	{
		return IsValid;
	}

	/// <summary>
	/// How far the runner had gone when the last popup was called.
	/// </summary>
	public float getPreviousDialogStartPosition()
	{
		return m_previousDialogStartPosition;
	}

	void Awake()
	{
		s_instance = this;
	}

	/// <summary>
	/// Gives the popup the runner's controller and the trigger's text, time and control; the
	/// trigger's own OnClick then shows it.
	/// </summary>
	public void CallPopup(GameTutorialPopupTrigger trigger)
	{
		if (SonicSplineTracker.Tracker != null)
		{
			m_previousDialogStartPosition = SonicSplineTracker.Tracker.CumulativeDistanceTravelled;
		}
		m_popup.SetController(m_controller);
		m_popup.SetParam(trigger);
	}
}
