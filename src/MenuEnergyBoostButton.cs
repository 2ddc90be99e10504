/*
 * Drives the energy boost button on the energy panel. Each tap raises the panel's energyBoost by
 * one, wrapping back to zero. The usable range is capped by the energy held and by the panel's
 * display maximum. The displayed cost is energyBoost+1, and the ring and score bonus labels read
 * the boost data for that cost, hidden at boost 0. The balloon hint shows while the boost can
 * still be raised. Each tap that can change the boost plays a particle effect and a sound.
 */
using UnityEngine;
using System.Collections;

public class MenuEnergyBoostButton : MonoBehaviour
{
	[SerializeField] MenuEnergyPanel m_energyPanel = null;
	[SerializeField] NumImage m_costEnegry = null;
	[SerializeField] GameObject m_boostBalloon = null;
	[SerializeField] UILabel m_boostText = null;
	[SerializeField] UILabel m_ringText = null;
	[SerializeField] UILabel m_scoreText = null;
	[SerializeField] ParticleSystem m_particles = null;
	[SerializeField] AudioClip m_audioClip = null;

	/// <summary>
	/// Read on every enable. Either can be absent, and then its label stays hidden.
	/// </summary>
	ServerEnergyBoostData m_ringData;
	ServerEnergyBoostData m_scoreData;

	void Start() {
	}

	void OnEnable()
	{
		m_ringData = ServerInterface.EnergyBoostState.Get(Belletra.Constants.EnergyBoost.emType.Ring);
		m_scoreData = ServerInterface.EnergyBoostState.Get(Belletra.Constants.EnergyBoost.emType.Score);

		m_energyPanel.enableEnergyBoost = true;
		int energyMax	   = m_energyPanel.maxDisplayEnergy;
		// Caps the usable energy at what is held. For example, a display max of 5 with 2 held
		// gives 2.
		energyMax		   = (EnergyStorage.Count < energyMax) ? EnergyStorage.Count : energyMax;

		// The cost is 1-based: a boost of 0 means spending 1 energy.
		m_costEnegry.Num   = m_energyPanel.energyBoost+1;
		m_costEnegry.enabled = true;

		if (m_boostText != null)
		{
			string boostString = LanguageStrings.First.GetString("MESSAGE_ENERGY_BOOST");
			m_boostText.text = boostString;
		}

		if (m_ringText != null)
		{
			if (m_ringData != null)
			{
				string ringString = LanguageStrings.First.GetString("RESULTS_RINGS");

				float ringcount = m_ringData.GetBoostParam(m_energyPanel.energyBoost+1);

				string	boostMessage = LanguageStrings.First.GetString ("BOOST_COUNT");
				boostMessage = string.Format(boostMessage, ringString, ringcount);
				
				m_ringText.text = boostMessage;
				
				m_ringText.gameObject.SetActive ((m_energyPanel.energyBoost > 0));	
			}
			else
			{
				m_ringText.gameObject.SetActive(false);	
			}
		}
		
		if(m_scoreText != null)
		{
			if(m_scoreData != null)
			{
				string scoreString = LanguageStrings.First.GetString("RESULTS_SCORE");

				float scorecount = m_scoreData.GetBoostParam(m_energyPanel.energyBoost+1);

				string boostMessage = LanguageStrings.First.GetString ("BOOST_COUNT");
				boostMessage = string.Format (boostMessage, scoreString, scorecount);
				
				m_scoreText.text = boostMessage;
				
				m_scoreText.gameObject.SetActive ((m_energyPanel.energyBoost > 0));	
			}
			else
			{
				m_scoreText.gameObject.SetActive(false);
			}
		}
		
		// The hint shows only when more than one energy is usable, so that a tap can change the
		// cost.
		if(1 < energyMax)
		{
			m_boostBalloon.SetActive(true);
		}
		else
		{
			m_boostBalloon.SetActive(false);
		}
	}

	void OnDisable()
	{
	}

	public void Trigger_EnergyBoost()
	{
		int energyMax = m_energyPanel.maxDisplayEnergy;
		energyMax = (EnergyStorage.Count < energyMax) ? EnergyStorage.Count : energyMax;
		
		// Cycles through 0 to energyMax-1. With energyMax 3 the costs go 1, 2, 3, then back to 1.
		// With no energy held the boost stays at 0.
		m_energyPanel.energyBoost = (m_energyPanel.energyBoost+1) % Mathf.Max(energyMax, 1);
		
		m_costEnegry.Num = m_energyPanel.energyBoost+1;
		
		if(m_ringText != null)
		{
			if(m_ringData != null)
			{
				string ringString = LanguageStrings.First.GetString("RESULTS_RINGS");
				float ringcount = m_ringData.GetBoostParam(m_energyPanel.energyBoost+1);

				string boostMessage = LanguageStrings.First.GetString("BOOST_COUNT");
				boostMessage = string.Format(boostMessage, ringString, ringcount);

				m_ringText.text = boostMessage;
				
				m_ringText.gameObject.SetActive ((m_energyPanel.energyBoost > 0));	
			}
			else
			{
				m_ringText.gameObject.SetActive(false);	
			}
		}
		
		if(m_scoreText != null)
		{
			if(m_scoreData != null)
			{
				string scoreString = LanguageStrings.First.GetString("RESULTS_SCORE");
				float scorecount = m_scoreData.GetBoostParam(m_energyPanel.energyBoost+1);
				
				string boostMessage = LanguageStrings.First.GetString("BOOST_COUNT");
				boostMessage = string.Format(boostMessage, scoreString, scorecount);

				m_scoreText.text = boostMessage;
				
				m_scoreText.gameObject.SetActive ((m_energyPanel.energyBoost > 0));	
			}
			else
			{
				m_scoreText.gameObject.SetActive(false);
			}
		}

	    
		if(1 < energyMax)
		{
			if(m_costEnegry.Num < energyMax)
			{
				m_boostBalloon.SetActive(true);
			}
			else
			{
				m_boostBalloon.SetActive(false);
			}

			// play particle effect & sound effect
			StartCoroutine(ParticlePlayCoroutine(m_particles));
		}
		else
		{
			m_boostBalloon.SetActive(false);
		}
	}
	
	/// <summary>
	/// Stops and clears a run in progress, then waits one frame before restarting. The effect is
	/// centred on the button's BoxCollider when there is one, and on the button's origin when there
	/// isn't.
	/// </summary>
	private IEnumerator ParticlePlayCoroutine(ParticleSystem particles)
	{
		if(particles.isPlaying)
		{
			particles.Clear();
			particles.Stop();
		}		
		yield return null;

		Vector3 center = Vector3.zero;
		var box = GetComponent<BoxCollider>();
		if(box != null)
		{
			center = box.center;
		}

		particles.gameObject.transform.parent = transform;
		particles.gameObject.transform.localPosition = center;
		particles.gameObject.SetActiveRecursively(true);
		ParticlePlayer.Play(particles);

		Audio.PlayClip(m_audioClip, false);
	}
}
