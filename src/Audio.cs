using UnityEngine;

/// <summary>
/// Plays the game's sound effects, each on a free audio source of the "Audio" object, and keeps
/// whether sound effects and music are on, in PlayerPrefs.
/// </summary>
public class Audio
{
	private static GameObject s_object = null;

	public static bool SFXEnabled
	{
		get { return PlayerPrefs.GetInt("SFXEnabled", 1) != 0; }
		set
		{
			PlayerPrefs.SetInt("SFXEnabled", value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	public static bool MusicEnabled
	{
		get { return PlayerPrefs.GetInt("MusicEnabled", 1) != 0; }
		set
		{
			PlayerPrefs.SetInt("MusicEnabled", value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	public static void PlayClip(AudioClip clip, bool loop)
	{
		PlayClip(clip, loop, 1.0f, 1.0f);
	}

	/// <summary>
	/// Nothing plays while sound effects are off, nor for a clip that is not set.
	/// </summary>
	public static void PlayClip(AudioClip clip, bool loop, float pitch, float volume)
	{
		if (!SFXEnabled || clip == null)
		{
			return;
		}
		if (s_object == null)
		{
			s_object = new GameObject("Audio");
		}
		AudioSource source = System.Array.Find(s_object.GetComponents<AudioSource>(), s => !s.isPlaying);
		if (source == null)
		{
			source = s_object.AddComponent<AudioSource>();
		}
		source.clip = clip;
		source.loop = loop;
		source.pitch = pitch;
		source.volume = volume;
		source.Play();
	}
}
