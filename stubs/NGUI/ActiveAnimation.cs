// Replacement of the UI library's ActiveAnimation: plays an object's animation by a time scale the
// caller passes. The engine stand-in's animations play for no time, so one update ends a play.
using UnityEngine;

public class ActiveAnimation : MonoBehaviour
{
	private bool m_playing;

	public bool isPlaying
	{
		get { return m_playing; }
	}

	public void Play()
	{
		m_playing = true;
	}

	public void Reset()
	{
		m_playing = false;
	}

	private void Update()
	{
		UpdateInner( 1f );
	}

	/// <summary>Advances the play by one frame at timeScale; the stand-in's clips end at once.</summary>
	protected void UpdateInner( float timeScale )
	{
		if ( timeScale > 0f )
		{
			m_playing = false;
		}
	}
}
