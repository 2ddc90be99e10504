using UnityEngine;

/// <summary>
/// Stand-in for the runner's dash monitor (the runner is not in this repository): a dash (the
/// fever) runs for the seconds it is given; its start is the run's "OnDashStarted" with that time
/// and "OnFeverStarted", its end "OnDashFinished".
/// </summary>
public class DashMonitor : MonoBehaviour
{
	private static DashMonitor s_instance = null;

	private float m_timeLeft;

	/// <summary>
	/// The run's monitor; a scene without one gets one.
	/// </summary>
	public static DashMonitor instance()
	{
		if (s_instance == null)
		{
			s_instance = new GameObject("DashMonitor").AddComponent<DashMonitor>();
		}
		return s_instance;
	}

	void Awake()
	{
		s_instance = this;
	}

	public bool isDashing()
	{
		return m_timeLeft > 0.0f;
	}

	/// <summary>
	/// Starts a dash, as a full dash meter does.
	/// </summary>
	public void StartDash(float duration)
	{
		m_timeLeft = duration;
		EventDispatch.GenerateEvent("OnDashStarted", duration);
		EventDispatch.GenerateEvent("OnFeverStarted");
	}

	void Update()
	{
		if (!isDashing())
		{
			return;
		}
		m_timeLeft -= Time.deltaTime;
		if (m_timeLeft <= 0.0f)
		{
			m_timeLeft = 0.0f;
			EventDispatch.GenerateEvent("OnDashFinished");
		}
	}
}
