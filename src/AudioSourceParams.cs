using UnityEngine;

public class AudioSourceParams : MonoBehaviour {

	private bool m_Paused;
	
	// Use this for initialization
	void Start () {
		
	}
	
	void OnEnable()
	{
		// Re-enabling always clears the paused flag.
		m_Paused = false;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public bool IsPaused
	{
		get { return m_Paused; }
		set { m_Paused = value; }
	}
}
