using UnityEngine;

/// <summary>
/// Stand-in for the runner's track generator (the runner is not in this repository): it counts the
/// springs of the run, and each spring takes the track to the next of its three subzones.
/// </summary>
public class TrackGenerator : MonoBehaviour
{
	private const int SUBZONE_NUM = 3;

	private int m_springCount;

	public static TrackGenerator Instance { get; private set; }

	public int SpringCount
	{
		get { return m_springCount; }
	}

	public int Subzone
	{
		get { return m_springCount % SUBZONE_NUM; }
	}

	void Awake()
	{
		Instance = this;
		EventDispatch.RegisterInterest("OnSpringStart", this);
		EventDispatch.RegisterInterest("OnNewGameStarted", this);
	}

	void Event_OnSpringStart(SpringTV.Type springType)
	{
		++m_springCount;
	}

	void Event_OnNewGameStarted()
	{
		if (GameState.ResurrectCount == 0)
		{
			m_springCount = 0;
		}
	}
}
