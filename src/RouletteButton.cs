/*
 * Shows the spin button in its free or paid form from the cached wheel options, and blocks or
 * unblocks it through GuiButtonBlocker. Roulette calls ActivateButton when the wheel is ready and
 * DeactivateButton when a spin starts; disabling the object also deactivates it. A free spin plays
 * a delayed particle and sound effect unless skipParticles was set for that one activation.
 */
using UnityEngine;
using System.Collections;

public class RouletteButton : MonoBehaviour 
{
	[SerializeField] GameObject     m_freeSpin          = null;
	[SerializeField] GameObject     m_purchaseSpin      = null;
	[SerializeField] GameObject     m_notCampaign       = null;
	[SerializeField] UILabel        m_spinCostLabel     = null;
	[SerializeField] GameObject     m_campaign          = null;
	[SerializeField] UILabel        m_campaignBeforeCostLabel  = null;
	[SerializeField] UILabel        m_campaignAfterCostLabel   = null;
	[SerializeField] UILabel        m_freeNumLabel      = null;
	[SerializeField] ParticleSystem m_freeSpinParticles = null;
	[SerializeField] AudioClip      m_freeSpinAudio     = null;
	
	bool m_skipParticles = false;
	
	/// <summary>
	/// Runs once on the next enable and is then dropped.
	/// </summary>
	System.Action m_action = null;
	
	// ------------------------------------------------------------------------
	public bool skipParticles
	{
		set { m_skipParticles = value; }
		get { return m_skipParticles; }		
	}

	// ------------------------------------------------------------------------
	void OnEnable ()
	{
		if (m_action != null)
		{
			m_action();
			m_action = null;
		}
	}
	
	// ------------------------------------------------------------------------
	void OnDisable ()
	{
		DeactivateButton();
	}
	
	// ------------------------------------------------------------------------
	public void ActivateButton ()
	{
		gameObject.GetComponent<GuiButtonBlocker>().Blocked = false;
		
		int spinCost = ServerInterface.WheelOptions.m_spinCost;
		bool isFree = (spinCost == 0);
		int rouletteTokenNum = ServerInterface.WheelOptions.m_numRouletteToken;
		// A zero spin cost counts as one extra free spin. For example, 2 tokens and a cost of 0
		// give 3, which selects the free form and is shown in the label.
		rouletteTokenNum += (isFree ? 1 : 0);
		
		m_freeSpin.SetActiveRecursively( 0 < rouletteTokenNum );
		m_purchaseSpin.SetActiveRecursively( 0 >= rouletteTokenNum );
		
		if (m_spinCostLabel != null)
		{
			m_spinCostLabel.text = spinCost.ToString();
		}
		
		bool isCampaign = false;
		ServerCampaignData campaign = null;
		if (campaign != null)
		{
			isCampaign = campaign.InSession();
			int campaignSpinCost = campaign.iContent;
			m_campaignBeforeCostLabel.text	= spinCost.ToString();
			m_campaignAfterCostLabel.text	= campaignSpinCost.ToString();
		}
		
		if (m_notCampaign != null)
		{
			m_notCampaign.SetActive(!isCampaign);
		}
		if (m_campaign != null)
		{
			m_campaign.SetActive( isCampaign );
		}
		
		if (0 < rouletteTokenNum)
		{
			if (m_freeNumLabel != null)
			{
				// Two localized strings are joined, then formatted with the count, so the count
				// appears only where the combined text has a {0} placeholder.
				string text = LanguageStrings.First.GetString("RANKING_TIME_LEFT") + LanguageStrings.First.GetString("DAILYCHALLENGE_BONUS_CONTINUE");
				text = string.Format(text, rouletteTokenNum);
				m_freeNumLabel.text = text;
			}
			
			// The skip covers one activation only; DoEnable sets it so the first display after
			// opening is quiet.
			if (m_skipParticles)
			{
				m_skipParticles = false;
			}
			else
			{
				StartCoroutine(DoPlayParticles());
			}
		}
		else
		{
			m_freeSpinParticles.gameObject.SetActiveRecursively( false );
		}
	}
	
	// ------------------------------------------------------------------------
	public void DeactivateButton ()
	{
		m_freeSpin.SetActiveRecursively(false);
		m_purchaseSpin.SetActiveRecursively(false);
		
		// Clear removes particles already on screen, and Stop ends further emission.
		m_freeSpinParticles.Clear();
		m_freeSpinParticles.Stop();
		
		gameObject.GetComponent<GuiButtonBlocker>().Blocked = true;
	}

	// ------------------------------------------------------------------------
	IEnumerator DoPlayParticles ()
	{
		// Waits half a second, then places the particles at the button collider's centre (or at
		// the origin without one) and restarts them from empty.
		yield return new WaitForSeconds(0.5f);
		
		Vector3 center = Vector3.zero;
		
		BoxCollider box = gameObject.GetComponent<BoxCollider>();
		if (box != null)
		{
			 center = box.center;
		}
		
		m_freeSpinParticles.gameObject.transform.parent = gameObject.transform;
		
		m_freeSpinParticles.gameObject.transform.localPosition = center;
		
		m_freeSpinParticles.gameObject.SetActiveRecursively( true );
		
		if ( m_freeSpinParticles.isPlaying )
		{
			m_freeSpinParticles.Clear();
			m_freeSpinParticles.Stop();
		}
		
		ParticlePlayer.Play( m_freeSpinParticles );
		
		Audio.PlayClip( m_freeSpinAudio, false );
	}
}
