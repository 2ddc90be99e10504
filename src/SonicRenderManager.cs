using UnityEngine;

/// <summary>
/// Stand-in for the runner's render manager (the runner is not in this repository): it plays the
/// runner's particle effects, the ring streak's and each chao token's collection.
/// </summary>
public class SonicRenderManager : MonoBehaviour
{
	public static SonicRenderManager instance { get; private set; }

	[SerializeField]
	private ParticleSystem m_ringStreakParticles = null;

	[SerializeField]
	private ParticleSystem[] m_tokenCollectedParticles = null;

	void Awake()
	{
		instance = this;
	}

	public void playRingStreakParticles()
	{
		ParticlePlayer.Play(m_ringStreakParticles);
	}

	/// <summary>
	/// The effect of the token's type, by the token's index.
	/// </summary>
	public void playTokenCollectedParticles(int typeIndex)
	{
		ParticlePlayer.Play(m_tokenCollectedParticles[typeIndex]);
	}
}
