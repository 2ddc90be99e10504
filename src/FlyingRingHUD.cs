/*
 * Points the attached UITexture at the shared ring animation texture when running starts, and
 * clears it at the end of the load fade-out.
 */
using UnityEngine;

public class FlyingRingHUD : MonoBehaviour
{
	// ring anime
	private	UITexture	m_uiTexture;

	// =================================================
	// Events 
	// =================================================
	void Awake()
	{
		// The UITexture must be on this same object.
		m_uiTexture = GetComponent<UITexture>();
		
		EventDispatch.RegisterInterest("OnRunningStart",  this);
		EventDispatch.RegisterInterest("OnLoadFadeOutEnd", this);
	}
	
	void Event_OnRunningStart()
	{
		m_uiTexture.mainTexture = Belletra.RingAnimeTexture.Instance.GetTexture();
	}
	
	void Event_OnLoadFadeOutEnd()
	{
		m_uiTexture.mainTexture = null;
	}
}
