using UnityEngine;

/// <summary>
/// Stand-in for the runner's magnet monitor (the runner is not in this repository): the magnet
/// pulls things to the runner for the seconds it is given.
/// </summary>
public class MagnetMonitor : MonoBehaviour
{
	private static MagnetMonitor s_instance = null;

	private float m_timeLeft;

	/// <summary>
	/// The run's monitor; a scene without one gets one.
	/// </summary>
	public static MagnetMonitor instance()
	{
		if (s_instance == null)
		{
			s_instance = new GameObject("MagnetMonitor").AddComponent<MagnetMonitor>();
		}
		return s_instance;
	}

	void Awake()
	{
		s_instance = this;
	}

	public bool isMagnetised()
	{
		return m_timeLeft > 0.0f;
	}

	/// <summary>
	/// Starts the magnet, as a magnet item does.
	/// </summary>
	public void StartMagnet(float duration)
	{
		m_timeLeft = duration;
	}

	void Update()
	{
		if (m_timeLeft > 0.0f)
		{
			m_timeLeft -= Time.deltaTime;
		}
	}
}
