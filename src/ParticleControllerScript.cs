using UnityEngine;

/// <summary>
/// Stand-in for the runner's particle controller (the runner is not in this repository): the run's
/// shared particle effects.
/// </summary>
public class ParticleControllerScript : MonoBehaviour
{
	public static ParticleControllerScript instance { get; private set; }

	public ParticleSystem m_enemyComboParticles;
	public ParticleSystem m_goldenEnemyKillParticles;

	void Awake()
	{
		instance = this;
	}
}
