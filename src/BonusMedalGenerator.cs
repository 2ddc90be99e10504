using UnityEngine;

/// <summary>
/// Stand-in for the runner's bonus medal generator (the runner is not in this repository): the run's
/// medals come in turn, five to a set; each one got is the run's "OnMedalGet", and the fifth starts
/// the dash meter's bonus fever.
/// </summary>
public class BonusMedalGenerator : MonoBehaviour
{
	private const int MEDAL_NUM = 5;

	[SerializeField]
	private float m_bonusFeverTime = 10.0f;

	private int m_nextSpawn = 0;

	public static BonusMedalGenerator Instance { get; private set; }

	/// <summary>
	/// Whether the medals' bonus fever runs.
	/// </summary>
	public static bool IsMedalBonus
	{
		get { return DashMeter.Instance != null && DashMeter.Instance.BonusTimer > 0.0f; }
	}

	/// <summary>
	/// The medal of the set that comes next, 0 to 4.
	/// </summary>
	public int NextSpawn
	{
		get { return m_nextSpawn; }
	}

	void Awake()
	{
		Instance = this;
		EventDispatch.RegisterInterest("OnNewGameStarted", this);
	}

	void Event_OnNewGameStarted()
	{
		if (GameState.ResurrectCount == 0)
		{
			m_nextSpawn = 0;
		}
	}

	/// <summary>
	/// The runner got the medal that came.
	/// </summary>
	public void MedalCollected()
	{
		m_nextSpawn = (m_nextSpawn + 1) % MEDAL_NUM;
		EventDispatch.GenerateEvent("OnMedalGet");
		if (m_nextSpawn == 0 && DashMeter.Instance != null)
		{
			DashMeter.Instance.StartBonusFever(m_bonusFeverTime);
		}
	}
}
