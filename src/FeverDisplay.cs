/*
 * Shows the fever display and plays its tween when fever starts or play returns from bonus fever.
 * It hides the display when bonus fever starts, when the dash finishes, stops or the meter
 * empties, and when the game finishes or is suspended.
 */
using UnityEngine;

public class FeverDisplay : MonoBehaviour
{
	[SerializeField]
	private GameObject m_child = null;

	[SerializeField]
	private UITweener m_tweener = null;

	// Use this for initialization
	void Start ()
	{
		EventDispatch.RegisterInterest("OnFeverStarted", this);
		EventDispatch.RegisterInterest("OnDashFinished", this);
		EventDispatch.RegisterInterest("OnGameFinished", this);
		EventDispatch.RegisterInterest("OnGameSuspended", this);
		EventDispatch.RegisterInterest("OnDashMeterEmpty", this);
		EventDispatch.RegisterInterest("OnDashStop", this);
		EventDispatch.RegisterInterest("ReturnFromBonusFever", this);
		EventDispatch.RegisterInterest("OnBonusFeverStart", this);
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	private void Event_OnGameFinished()
	{
		m_child.SetActive(false);
	}

	/// <summary>
	/// Bonus fever start hid the display, so returning from bonus fever shows it again and replays
	/// the tween.
	/// </summary>
	private void Event_ReturnFromBonusFever()
	{
		m_child.SetActive(true);
		m_tweener.Play(true);
	}

	private void Event_OnBonusFeverStart()
	{
		m_child.SetActive(false);
	}

	private void Event_OnGameSuspended ()
	{
		m_child.SetActive(false);
	}

	private void Event_OnDashMeterEmpty ()
	{
		m_child.SetActive(false);
	}

	private void Event_OnDashStop ()
	{
		m_child.SetActive(false);
	}

	private void Event_OnFeverStarted()
	{
		m_child.SetActive(true);
		m_tweener.Play(true);
	}

	private void Event_OnDashFinished()
	{
		m_child.SetActive(false);
	}
}
