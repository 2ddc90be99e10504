/*
 * Every frame in game mode, checks each ring sequence. For each one that reports a completed
 * streak, it raises the streak event and plays ring-streak particles. It relies on the sequence to
 * stop reporting the streak afterwards.
 */
using UnityEngine;

public class RingStreak : MonoBehaviour
{
	private RingGenerator m_ringGenerator;

	public float m_dashMeterPerStreak = 0.1f;

	void Start()
	{
		m_ringGenerator = GetComponent<RingGenerator>();
	}

	void Update()
	{
		if (GameState.IsAvailable &&
			GameState.GetMode() == GameState.Mode.Game)
		{
			RingSequence[] runSequences = m_ringGenerator.GetSequences();
			foreach (var runSequence in runSequences)
			{
				if (runSequence.StreakCompleted)
				{
					runSequence.GenerateStreakEvent("OnRingStreakCompleted");
					SonicRenderManager.instance.playRingStreakParticles();
				}
			}
		}
	}
}
