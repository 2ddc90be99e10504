using UnityEngine;

/// <summary>
/// Stand-in for the runner's shield monitor (the runner is not in this repository): the shields the
/// runner holds, each taking one hit.
/// </summary>
public class ShieldMonitor : MonoBehaviour
{
	private static ShieldMonitor s_instance = null;

	[SerializeField]
	private int m_count = 0;

	/// <summary>
	/// The run's monitor; a scene without one gets one.
	/// </summary>
	public static ShieldMonitor instance()
	{
		if (s_instance == null)
		{
			s_instance = new GameObject("ShieldMonitor").AddComponent<ShieldMonitor>();
		}
		return s_instance;
	}

	void Awake()
	{
		s_instance = this;
	}

	public int Count
	{
		get { return m_count; }
		set { m_count = value; }
	}
}
