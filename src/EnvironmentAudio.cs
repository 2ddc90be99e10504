/*
 * Drives an ambient AudioSource through a small state machine: the game event handlers only set
 * the requested next state, and Update applies it by starting or stopping the source. Update then
 * ramps a tracked volume up while playing or down while fading off. That volume reaches the source
 * only while sound effects are enabled.
 */
using UnityEngine;

public class EnvironmentAudio : MonoBehaviour
{
    private enum State
    {
        Stopped,
        Playing,
        FadeOff
    }
	
	private State m_CurrentState;
	private State m_NextState;

	private float m_volumeFadeTime = 1.0f; // ~1 sec

	private float m_volume = 0.0f;

	private float m_fullVolume;
	private float m_volumeFadeIncre;

	[SerializeField]
	private AudioSource m_audioSource = null;
	

	// Use this for initialization
	void Start () {
		EventDispatch.RegisterInterest("StartGameState" , this);
		EventDispatch.RegisterInterest("OnGameFinished" , this);

		    m_CurrentState = State.Stopped;
		    m_NextState = m_CurrentState;

			m_fullVolume = m_audioSource.volume;

			// This is the step added or removed on each Update. With a full volume of 0.8, a
			// fixedDeltaTime of 0.02 and a fade time of 1, the step is 0.016, so 50 updates reach
			// full volume.
			m_volumeFadeIncre = m_fullVolume*Time.fixedDeltaTime/m_volumeFadeTime;
			m_volume = 0.0f;

	}
	
	// Update is called once per frame
	void Update () {

		if (m_audioSource == null)
		{
			return;
		}

		if (m_NextState != m_CurrentState)
	    {
	        switch (m_NextState)
	        {
	            case State.Stopped:
	                if (m_audioSource.isPlaying)
	                {
	                    m_audioSource.Stop();
	                }
	                break;
	
	            case State.Playing:
	                if (!m_audioSource.isPlaying)
	                {
	                    m_audioSource.Play();
	                }
	                break;
	        }
	        
	    }
	    
	    // FadeOff has no case above, so the source keeps playing while its volume falls.
	    m_CurrentState = m_NextState;
	    	
		

	    	
	    switch (m_CurrentState)
	    {
	        case State.Playing:
	            m_volume += m_volumeFadeIncre;
	
				if (m_volume > m_fullVolume )
				{
				  m_volume = m_fullVolume ;
				}
				          
	            break;
	        case State.FadeOff:
	            m_volume -= m_volumeFadeIncre;

			    // Once the volume reaches zero, or the clip ends, Stopped is requested, and the
			    // source is stopped on the next Update.
			    if (!m_audioSource.isPlaying || m_volume <= 0.0f)
			    {	
					m_volume = 0.0f;
					m_NextState = State.Stopped;
			    }
					
	            break;
	    }

		if (Audio.SFXEnabled)
	    {
			m_audioSource.volume = m_volume;
		} else {
			m_audioSource.volume = 0.0f;
		}


	}
		
	//events
	void Event_StartGameState(GameState.Mode state)
	{
		if (m_audioSource != null)
		{
			m_NextState = State.FadeOff;
		}
	}

	void Event_OnGameFinished()
	{
		if (m_audioSource != null)
		{
			m_NextState = State.Playing;
		}
	}
	
}
