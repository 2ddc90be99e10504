/*
 * Base spin button for the roulette. It shows either a free or a paid look, the cost, and the
 * campaign prices and badge, using three virtual members that derived buttons override. The base
 * versions return cost 0, no campaign and empty text, so a button without overrides shows as free.
 * RouletteChao calls ActivateButton and DeactivateButton; an activation requested while the object
 * is inactive is stored and replayed in OnEnable.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ボタン.
/// </summary>
public class RouletteChaoButton : MonoBehaviour
{
	[SerializeField] private ServerConstants.ChaoSpinType m_chaoSpinType;

	[SerializeField] GameObject m_freeSpin;
	[SerializeField] GameObject m_purchaseSpin;
	[SerializeField] GameObject m_notCampaign;
	[SerializeField] UILabel m_spinCostLabel;
	[SerializeField] GameObject m_campaign;
	[SerializeField] UILabel m_campaignBeforeCostLabel;
	[SerializeField] UILabel m_campaignAfterCostLabel;
	[SerializeField] GameObject m_campaignBadge;
	[SerializeField] UILabel m_campaignText;
	
	[SerializeField] UILabel m_freeNumLabel; // 回転数表示
	
	[SerializeField] ParticleSystem m_freeSpinParticles;
	
	[SerializeField] GameObject m_buttonDecoration;
	
	[SerializeField] AudioClip m_freeSpinAudio;

	/// <summary>
	/// One-shot flag: when set, the next free activation skips the particles and clears the flag.
	/// </summary>
	bool m_skipParticles = false;
	
	private bool m_enabled = true;
	
	private System.Action m_action;


	virtual protected int defaultSpinCost
	{
		get{
			return 0;
		}
	}

	virtual protected ServerCampaignData campaignData
	{
		get{
			return null;
		}
	}

	virtual protected string campaignText
	{
		get{
			return string.Empty;
		}
	}

	/// <summary>
	/// 端。
	/// </summary>
	public GameObject decoration
	{
		get{
			return m_buttonDecoration;
		}
	}
	
	public bool skipParticles
	{
		get{
			return m_skipParticles;
		}
		set{
			m_skipParticles = value;
		}
	}

	
	/// <summary>
	/// Hides Behaviour.enabled: through a RouletteChaoButton reference it only stores a flag, which
	/// ActivateButton copies into the button blocker, and the component keeps running.
	/// </summary>
	public bool enabled
	{
		set{
			m_enabled = value;
		}
		get{
			return m_enabled;
		}
	}
	
	#region MonoBehaviour

	/// <summary>
	/// Replays, once, an activation that was requested while the object was inactive.
	/// </summary>
	void OnEnable()
	{
		if(null != m_action){
			m_action();
			m_action = null;		
		}
	}

	void OnDisable()
	{
		DeactivateButton();
	}

	#endregion


	void Update(){
	}
	
	/// <summary>
	/// ボタンをオンにする.
	/// </summary>
	public void ActivateButton()
	{
		// Defers the whole activation to OnEnable instead of changing an inactive object.
		if(!gameObject.active)
		{
			m_action = ActivateButton;
			return;
		}

		gameObject.GetComponent< GuiButtonBlocker >().Blocked = !m_enabled;

		bool isFree = ( 0 == defaultSpinCost );
		m_freeSpin.SetActiveRecursively( isFree );
		m_purchaseSpin.SetActiveRecursively( !isFree );

		if(null != m_spinCostLabel)
		{
			m_spinCostLabel.text = defaultSpinCost.ToString();
		}
		
		bool inCampaign = false;
		// The campaign price labels are filled whenever campaign data exists, but which block is
		// shown depends on whether the campaign is in session.
		if(null != campaignData){
			inCampaign = campaignData.InSession();
			
			int actualCost = campaignData.iContent;
			
			m_campaignBeforeCostLabel.text = defaultSpinCost.ToString();
			m_campaignAfterCostLabel.text = actualCost.ToString();
		}
		
		
		if(null != m_notCampaign){
			m_notCampaign.SetActive( !inCampaign );
		}
		
		if(null != m_campaign){
			m_campaign.SetActive( inCampaign );
		}
		
		if(null != m_campaignBadge){
			// The badge shows only during a campaign and never on the Special button.
			bool containsRSR = ( m_chaoSpinType != ServerConstants.ChaoSpinType.Special );
			
			if( inCampaign ){
				m_campaignBadge.SetActive( containsRSR );
				
				if(null != m_campaignText){
					m_campaignText.text = campaignText;
				}
			}
			else{
				m_campaignBadge.SetActive( false );
			}
		}


		if(isFree)
		{
			// 無料チャオガシャの場合は、アイコンを表示する.
			
			if(null != m_freeNumLabel){
				string text = LanguageStrings.First.GetString("RANKING_TIME_LEFT");
				text += LanguageStrings.First.GetString("DAILYCHALLENGE_BONUS_CONTINUE");
				
				// The two joined localized strings are formatted with 1 as their first argument.
				text = string.Format( text, 1 );
				
				m_freeNumLabel.text = text;
			}
		
			if(m_skipParticles){
				m_skipParticles = false;
			}
			else
			{
				StartCoroutine(DoPlayParticles());
			}
		
		}
		else
		{
			// チャオ抽選券で回す場合（無料ではない場合）は、アイコンを非表示にする.
			
			m_freeSpinParticles.gameObject.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// ボタンを無効にする.
	/// </summary>
	public void DeactivateButton()
	{
		// Hides both looks, clears and stops any live free-spin particles, and blocks input.
		// OnDisable calls this too, so a reshown button stays blocked until ActivateButton runs.
		m_freeSpin.SetActiveRecursively( false );
		m_purchaseSpin.SetActiveRecursively( false );
		
		if(m_freeSpinParticles.IsAlive())
		{
			m_freeSpinParticles.Clear();
			m_freeSpinParticles.Stop();
		}
		
		gameObject.GetComponent< GuiButtonBlocker >().Blocked = true;
	}
	
	/// <summary>
	/// Waits half a second, moves the particles under this button at its collider centre (or at the
	/// local origin if there is no collider), restarts them and plays the free-spin sound.
	/// </summary>
	IEnumerator DoPlayParticles()
	{
		yield return new WaitForSeconds(0.5f);
		
		Vector3 center = new Vector3();
		BoxCollider box = gameObject.GetComponent< BoxCollider >();
		if(null != box)
		{
			center = box.center;
		}
		
		m_freeSpinParticles.gameObject.transform.parent = gameObject.transform;
		m_freeSpinParticles.gameObject.transform.localPosition = center;
		m_freeSpinParticles.gameObject.SetActiveRecursively(true);

		if(m_freeSpinParticles.isPlaying)
		{
			m_freeSpinParticles.Clear();
			m_freeSpinParticles.Stop();
		}
		
		ParticlePlayer.Play(m_freeSpinParticles);
		
		Audio.PlayClip(m_freeSpinAudio, false);
	}
	
	private void RefreshChampaign(){
	}
}
