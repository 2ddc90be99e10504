using UnityEngine;

/// <summary>
/// Stand-in for the runner's dash meter (the runner is not in this repository): the bonus fever
/// that five medals give runs on its timer. Its start is the run's "OnBonusFeverStart" and
/// "OnBonusFeverDisplayStart", its end "OnBonusFeverFinished", and "ReturnFromBonusFever" when a
/// dash still runs.
/// </summary>
public class DashMeter : MonoBehaviour
{
	public static DashMeter Instance { get; private set; }

	private float m_bonusTimer;

	/// <summary>
	/// The seconds the bonus fever has left, 0 when none runs.
	/// </summary>
	public float BonusTimer
	{
		get { return m_bonusTimer; }
	}

	void Awake()
	{
		Instance = this;
	}

	public void StartBonusFever(float duration)
	{
		m_bonusTimer = duration;
		EventDispatch.GenerateEvent("OnBonusFeverStart");
		EventDispatch.GenerateEvent("OnBonusFeverDisplayStart");
	}

	void Update()
	{
		if (m_bonusTimer <= 0.0f)
		{
			return;
		}
		m_bonusTimer -= Time.deltaTime;
		if (m_bonusTimer <= 0.0f)
		{
			m_bonusTimer = 0.0f;
			EventDispatch.GenerateEvent("OnBonusFeverFinished");
			if (DashMonitor.instance().isDashing())
			{
				EventDispatch.GenerateEvent("ReturnFromBonusFever");
			}
		}
	}
}
