using UnityEngine;

/// <summary>
/// Stand-in for the runner's headstart monitor (the runner is not in this repository): a rocket
/// dash (the headstart, the even dash or the last spurt) lasts m_duration seconds and is nearly
/// finished in its last m_nearlyFinishedTime. Its start and end are the run's "OnRocketDashStart"
/// and "OnRocketDashEnd" with its type, and for the headstart "OnHeadstartStarted" and
/// "OnHeadstartFinished".
/// </summary>
public class HeadstartMonitor : MonoBehaviour
{
	[System.Flags]
	public enum Type
	{
		None		= 0,
		StartDash	= 1 << 0,
		EvenDash	= 1 << 1,
		LastSpurt	= 1 << 2,
	}

	private static HeadstartMonitor s_instance = null;

	[SerializeField]
	private float m_duration = 3.0f;

	[SerializeField]
	private float m_nearlyFinishedTime = 1.0f;

	private Type m_type = Type.None;
	private float m_timeLeft;

	/// <summary>
	/// The run's monitor; a scene without one gets one.
	/// </summary>
	public static HeadstartMonitor instance()
	{
		if (s_instance == null)
		{
			s_instance = new GameObject("HeadstartMonitor").AddComponent<HeadstartMonitor>();
		}
		return s_instance;
	}

	void Awake()
	{
		s_instance = this;
	}

	public bool isHeadstarting()
	{
		return m_type != Type.None;
	}

	public bool isHeadstartNearlyFinished()
	{
		return isHeadstarting() && m_timeLeft <= m_nearlyFinishedTime;
	}

	/// <summary>
	/// Starts a rocket dash of that type, as the run does at its start or on the last spurt.
	/// </summary>
	public void StartHeadstart(Type type)
	{
		m_type = type;
		m_timeLeft = m_duration;
		EventDispatch.GenerateEvent("OnRocketDashStart", type);
		if (type == Type.StartDash)
		{
			EventDispatch.GenerateEvent("OnHeadstartStarted");
		}
	}

	void Update()
	{
		if (!isHeadstarting())
		{
			return;
		}
		m_timeLeft -= Time.deltaTime;
		if (m_timeLeft <= 0.0f)
		{
			Type type = m_type;
			m_type = Type.None;
			if (type == Type.StartDash)
			{
				EventDispatch.GenerateEvent("OnHeadstartFinished");
			}
			EventDispatch.GenerateEvent("OnRocketDashEnd", type);
		}
	}
}
