/*
 * Shows the player's energy as a row of token sprites plus a countdown label, refreshed once per
 * second from EnergyStorage by a coroutine started in OnEnable. Each tick recomputes energy, sets
 * which sprites are lit, shows a throbber while the login or communication-error manager is busy,
 * and sparkles the newest token when energy rises. RequestStartGame raises ServerStartAct with the
 * chosen boost and pauses the refresh. On success the boost parameters become per-mille
 * multipliers and the start trigger is clicked; on failure the boost is reset and the refresh
 * resumes. Event interests are registered only when a start trigger is assigned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Belletra;


public class MenuEnergyPanel : MonoBehaviour
{
	[SerializeField] private UILabel m_timeCountLabel;
	[SerializeField] private UISprite[] m_tokenSprite;
	[SerializeField] private GameObject m_startGameTrigger;
	[SerializeField] private GuiThrobber m_guiThrobber;
	[SerializeField] private Animation m_animSparkle;
	/// <summary>
	/// Gates the refresh loop; it is cleared while a start request is pending and set again on
	/// enable or on failure.
	/// </summary>
	private bool m_bDoUpdate = true;
	/// <summary>
	/// Prevents double registration, since both OnEnable and RequestStartGame call
	/// RegisterInterests.
	/// </summary>
	private bool m_bRegistedInterests = false;
	private string[] m_interests = new string[] {
		"ServerStartAct_Succeeded",
		"ServerStartAct_Failed",
	};

	private int m_energyBoost = 0;
	private bool m_enableEnergyBoost = false;
	/// <summary>
	/// The token count is the display cap; energy above it is shown as a +N label instead of extra
	/// tokens.
	/// </summary>
	public int maxDisplayEnergy { get{ return m_tokenSprite.Length; } }
	/// <summary>
	/// Setting the boost redraws the tokens at once, which removes boost+1 of them when
	/// enableEnergyBoost is on.
	/// </summary>
	public int energyBoost { get{ return m_energyBoost; } set{ m_energyBoost = value; UpdateTokenSprite(); } }
	public bool enableEnergyBoost { get{ return m_enableEnergyBoost; } set{ m_enableEnergyBoost = value; } }
	
	// Use this for initialization
	void Start ()
	{
	}

	private void RegisterInterests()
	{
		if(m_bRegistedInterests == false && m_startGameTrigger != null)
		{
			foreach(var evtName in m_interests)
			{
				EventDispatch.RegisterInterest(evtName,this);
			}
			m_bRegistedInterests = true;
		}
	}
	
	private void UnregisterInterests()
	{
		if(m_bRegistedInterests && m_startGameTrigger != null)
		{
			foreach(var evtName in m_interests)
			{
				EventDispatch.UnregisterInterest(evtName,this);
			}
			m_bRegistedInterests = false;
		}
	}
	
	void OnEnable()
	{
		RegisterInterests();		
		StartCoroutine(UpdateUI());
		m_bDoUpdate=true;
		// The boost is reset without a redraw; the loop's next tick redraws the tokens.
		m_energyBoost = 0;
	}
	
	void OnDisable()
	{
		UnregisterInterests();
	}

	IEnumerator UpdateUI()
	{
		yield return null;
		while(true)
		{
			if(m_bDoUpdate)
			{
				UpdateTokenSprite();

				m_guiThrobber.SetActive(false);
				// エナジーを更新する
				int prevEnergy = EnergyStorage.Count;
				// prevEnergy is read before the update so the sparkle can detect a gain made by
				// this call.
				EnergyStorage.UpdateEnergy(maxDisplayEnergy);
				int energy = EnergyStorage.Count;
				if( energy == maxDisplayEnergy )
				{
					m_timeCountLabel.enabled = false;
					m_timeCountLabel.text = "0";
				}
				else if( energy < maxDisplayEnergy )
				{
					var loginMgr = MenuLoginManager.Instance;
					var comErrMgr = CommunicationErrorWatcher.Instance;
					// While either manager reports it is not idle, the countdown gives way to the
					// throbber, and a sparkle that has finished playing is switched off.
					if( loginMgr.IsIdling() == false || comErrMgr.IsIdling() == false )
					{
						m_timeCountLabel.enabled = false;
						m_guiThrobber.SetActive(true);
						if(m_animSparkle.isPlaying == false)
							m_animSparkle.enabled = false;
					}
					else
					{
						TimeSpan span = EnergyStorage.RenewsAt - Utility.GetCurrentTime();
						m_timeCountLabel.enabled = true;
						// Example: RenewsAt 3 min 5 s away gives "3:05"; only the Minutes and
						// Seconds components of the span are shown.
						m_timeCountLabel.text = string.Format("{0}:{1}", span.Minutes, span.Seconds.ToString("D2"));
					}
				}
				else
				{
					m_timeCountLabel.enabled = true;
					// Example: 7 energy with 5 tokens shows "+2".
					m_timeCountLabel.text = string.Format("+{0}", energy - maxDisplayEnergy);
				}

				// UIを光らせる演出
				bool newSparkle = prevEnergy < energy && energy <= maxDisplayEnergy;
				// Sparkles only when energy rose and still fits the tokens: 3→4 of 5 sparkles, 5→6
				// does not.
				UpdateUISparkle(newSparkle);
			}
			
			yield return new WaitForSeconds(1.0f);
		}
	}
	
	private void UpdateTokenSprite()
	{
		int enableEnergy
				= Math.Min(maxDisplayEnergy, EnergyStorage.Count);
		if( m_enableEnergyBoost )
		{
			// Example: 5 tokens, energy 4, boost 1 enabled gives 4-2 = 2 lit tokens; a negative
			// result is clamped to 0 below.
			enableEnergy -= (m_energyBoost + 1);
		}
		
		if( enableEnergy < 0 )
		{
			enableEnergy = 0;
		}
		
		for(int i = 0; i < enableEnergy; ++ i)
		{
			m_tokenSprite[i].enabled = true;
		}
		for(int i = enableEnergy; i < maxDisplayEnergy; ++ i)
		{
			m_tokenSprite[i].enabled = false;
		}

	}

	private void UpdateUISparkle(bool newSparkle)
	{
		if( newSparkle )
		{
			// Moves the sparkle to the token for the current count, which is the last lit one.
			m_animSparkle.transform.position = m_tokenSprite[EnergyStorage.Count-1].transform.position;
			m_animSparkle.enabled = true;
			m_animSparkle.Play();
		}
		else if( m_animSparkle.enabled && m_animSparkle.isPlaying == false )
		{
			m_animSparkle.enabled = false;
		}
	}

	public void RequestStartGame(List<int> mods, string rentName)
	{
		if(m_startGameTrigger != null)
		{
			var trigger = DialogStack.GetDialogTrigger(DialogStack.Type.ServerInfo);
			// Opens the waiting dialog only if it is not already shown.
			if( trigger.Visible == false )
			{
				DialogContent_ServerInfo.Display(DialogContent_ServerInfo.Type.WaitingForServer );
			}
			RegisterInterests();
			// Argument order for ServerStartAct: mod ids, rental name, boost level, talk flag.
			object[] param = new object[] { mods , rentName, m_energyBoost, SettingParam.Instance.talkFlag };
			EventDispatch.GenerateEvent("ServerStartAct",param);
			m_bDoUpdate=false;
		}
	}
		
	void Event_ServerStartAct_Succeeded(ServerPlayerState playerState, ServerMileageBonus mileageBonus, int skillTokenId)
	{
		int ringBoost = 1000;
		var RingBoostData = ServerInterface.EnergyBoostState.Get(Belletra.Constants.EnergyBoost.emType.Ring);
		if(RingBoostData != null)
		{
			// GetBoostParam takes boost+1, and its result is scaled by 1000 and truncated, e.g.
			// 1.25 becomes 1250; without boost data the default 1000 stays.
			ringBoost = (int)(RingBoostData.GetBoostParam(m_energyBoost+1)*1000);
		}
		RingStorage.EnergyBoost = ringBoost;

		int scoreBoost = 1000;
		var ScoreProBoostData = ServerInterface.EnergyBoostState.Get(Belletra.Constants.EnergyBoost.emType.Score);
		if(ScoreProBoostData != null)
		{
			scoreBoost = (int)(ScoreProBoostData.GetBoostParam(m_energyBoost+1)*1000);
		}
		ScoreTracker.EnergyBoost = scoreBoost;
		
		// Both multipliers are set before the start trigger receives OnClick.
		m_startGameTrigger.SendMessage("OnClick");
	}
	void Event_ServerStartAct_Failed(ServerInterface.StatusCode statusCode)
	{
		m_energyBoost = 0;
		// The panel takes down its waiting dialog and counts again.
		if( DialogStack.GetDialogTrigger(DialogStack.Type.ServerInfo).Visible )
		{
			DialogStack.HideDialog();
		}
		m_bDoUpdate = true;
	}
}
