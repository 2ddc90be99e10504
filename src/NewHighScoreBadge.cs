/*
 * Activates the badge and its children, moves the shared new-best-score particle system under this
 * badge at its local origin, then plays that particle and the badge's sound clip. Because the
 * particle is reparented, it ends up under whichever badge called this most recently.
 */
using UnityEngine;

public class NewHighScoreBadge : MonoBehaviour
{
    [SerializeField] private AudioClip m_audio;

	public void ShowBadge()
    {
        // 3d
        gameObject.SetActiveRecursively(true);

        // パーティクル
        ParticleSystem particle = FrontEndParticles.Instance.m_newBestScore;

        particle.transform.parent = transform;
        particle.transform.localPosition = Vector3.zero;
        ParticlePlayer.Play(particle);

        // SE
        Audio.PlayClip(m_audio, false);
    }
};
