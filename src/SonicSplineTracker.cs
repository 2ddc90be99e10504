using UnityEngine;

/// <summary>
/// Stand-in for the runner's spline tracker (the runner is not in this repository): where the
/// runner is along its lane of the track, how far it has gone in the run, and whether a spring has
/// thrown it into the air. It meets the hazards the runner touches.
/// </summary>
public class SonicSplineTracker : MonoBehaviour
{
	[SerializeField]
	private Track m_track = null;

	[SerializeField]
	private Spline m_currentSpline = null;

	[SerializeField]
	private float m_speed = 10.0f;

	private bool m_isSpringJumping;

	/// <summary>
	/// The runner's tracker: the last one woken.
	/// </summary>
	public static SonicSplineTracker Tracker { get; private set; }

	public Track Track
	{
		get { return m_track; }
	}

	/// <summary>
	/// The lane's spline the runner is on; a lane change sets it.
	/// </summary>
	public Spline CurrentSpline
	{
		get { return m_currentSpline; }
		set { m_currentSpline = value; }
	}

	public bool IsSpringJumping
	{
		get { return m_isSpringJumping; }
	}

	public float CumulativeDistanceTravelled { get; set; }

	void Awake()
	{
		Tracker = this;
		EventDispatch.RegisterInterest("OnSpringStart", this);
		EventDispatch.RegisterInterest("OnSpringEnd", this);
		EventDispatch.RegisterInterest("OnNewGameStarted", this);
	}

	void Event_OnSpringStart(SpringTV.Type springType)
	{
		m_isSpringJumping = true;
	}

	void Event_OnSpringEnd()
	{
		m_isSpringJumping = false;
	}

	void Event_OnNewGameStarted()
	{
		// A resurrected run goes on from where it stopped.
		if (GameState.ResurrectCount == 0)
		{
			CumulativeDistanceTravelled = 0.0f;
		}
		m_isSpringJumping = false;
	}

	/// <summary>
	/// Moves the runner on by this frame's run and gives its transform on its lane; off the track it
	/// goes on straight ahead.
	/// </summary>
	public LightweightTransform Update(LightweightTransform current)
	{
		float step = m_speed * Time.deltaTime;
		CumulativeDistanceTravelled += step;
		if (m_currentSpline == null)
		{
			return new LightweightTransform(current.Location + current.Forwards * step, current.Orientation);
		}
		return m_currentSpline.GetTransform(CumulativeDistanceTravelled);
	}

	/// <summary>
	/// The runner touches a hazard: a dashing runner destroys it, any other dies.
	/// </summary>
	public void OnTriggerEnter(Collider other)
	{
		Hazard hazard = other.GetComponent<Hazard>();
		if (hazard == null)
		{
			return;
		}
		if (DashMonitor.instance().isDashing() || HeadstartMonitor.instance().isHeadstarting())
		{
			OnTriggerEnterEnemyDeath(hazard);
		}
		else
		{
			EventDispatch.GenerateEvent("OnSonicDeath");
		}
	}

	/// <summary>
	/// The hazard is destroyed.
	/// </summary>
	public void OnTriggerEnterEnemyDeath(Hazard hazard)
	{
		hazard.gameObject.SetActive(false);
	}
}
