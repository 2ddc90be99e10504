/*
 * Holds scene-assigned particle systems for front-end effects and publishes this component through
 * the static Instance, which stays null until Start runs. PlayParticles moves a system under the
 * given transform, centers it, activates it and restarts it.
 */
using UnityEngine;

public class FrontEndParticles : MonoBehaviour
{
	public ParticleSystem   m_chevronUpgradeParticles;
	public ParticleSystem   m_chevronMaxOutParticles;
	public ParticleSystem   m_characterTokenSpend;
	public ParticleSystem   m_characterUnlock;
	public ParticleSystem   m_missionComplete;
	public ParticleSystem   m_levelUp;
	public ParticleSystem   m_upgradeSPLevel;
	public ParticleSystem   m_newBestScore;

	public static FrontEndParticles Instance
	{
		get;
		private set;
	}

	public static void PlayParticles(ParticleSystem particles, Transform parentTransform)
	{
		particles.transform.parent           = parentTransform;
		particles.transform.localPosition    = Vector3.zero;
        particles.gameObject.SetActiveRecursively(true);
		// Clearing before Play drops particles left from an earlier run, so each call starts from
		// an empty system.
		particles.Clear();
		particles.Play();
	}

	void Start()
	{
		Instance = this;
	}
}
