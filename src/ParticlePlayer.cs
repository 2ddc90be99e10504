using UnityEngine;

/// <summary>
/// Plays a menu particle effect from its start.
/// </summary>
public class ParticlePlayer
{
	/// <summary>
	/// Clears what the effect still shows and plays it again from the start.
	/// </summary>
	public static void Play(ParticleSystem particles)
	{
		particles.Clear();
		particles.Play();
	}
}
