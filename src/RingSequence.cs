using UnityEngine;

/// <summary>
/// Stand-in for the runner's ring sequence (the runner is not in this repository): a line of
/// m_ringCount rings; getting every one of them completes a streak, which is told once.
/// </summary>
public class RingSequence : MonoBehaviour
{
	[SerializeField]
	private int m_ringCount = 5;

	private int m_collected;
	private bool m_streakTold;

	public bool StreakCompleted
	{
		get { return m_collected >= m_ringCount && !m_streakTold; }
	}

	/// <summary>
	/// The runner got one of the sequence's rings.
	/// </summary>
	public void CollectRing()
	{
		++m_collected;
	}

	public void GenerateStreakEvent(string eventName)
	{
		m_streakTold = true;
		EventDispatch.GenerateEvent(eventName);
	}
}
