/*
 * Plays the configured death clip through Audio when a wall death is reported via the static
 * Singleton, which stays null until Start runs.
 */
using UnityEngine;

public class HazardAudioControl : MonoBehaviour
{
    [SerializeField]
    private AudioClip m_onDeathAudioClip = null;
    
    private static HazardAudioControl s_singleton = null;
    public static HazardAudioControl Singleton
    {
        get { return s_singleton; }
    }

	// Use this for initialization
	void Start ()
	{
        s_singleton = this;
	}

    public void PlayWallDeathSfx()
    {
        if (m_onDeathAudioClip != null)
        {
			Audio.PlayClip(m_onDeathAudioClip, false);
        }
		
    }
}
