/*
 * Runs the prize wheel screen. A spin is bought through the store, committed to the server,
 * animated toward a target angle, then awarded through a reward dialog. Trigger_SpinThatWheel
 * requests the purchase. A matching successful purchase calls RequestServerCommitWheelSpin, which
 * picks the target and starts Update spinning. Update slows the wheel near the target and calls
 * EndSpin, which awards the prize or handles the server error. Event_OnDialogHidden then chains an
 * optional timeline share and a daily mission hint before ReplacePrizes redraws the wheel. The
 * flags below carry this state across frames and callbacks.
 */
using System.Collections;
using UnityEngine;
using Belletra;

using Campaign = Belletra.Constants.Campaign;
using Tutorial = Belletra.Constants.Tutorial;
using Constants = Belletra.Constants;

public class Roulette : MonoBehaviour 
{
	/// <summary>
	/// Registered in DoEnable and unregistered in OnDisable from this same list, so both stay in
	/// step.
	/// </summary>
	static string[] m_interests = new string[]
	{
		"OnDialogHidden",
		"ServerGetWheelOptions_Succeeded",
		"ServerGetWheelOptions_Failed",
		"ServerCommitWheelSpin_Succeeded",
		"ServerCommitWheelSpin_Failed",
		"OnStorePurchaseCompleted",
	};
	
	public const string WheelSpinStoreEntry = "Do Spin";
	/// <summary>
	/// PlayerPrefs key holding, as a string, the Unix time the daily mission hint was last shown.
	/// </summary>
	const string HINT_PREF_KEY = "RouletteHintDialog_Time";
	
	const int WheelSegments = 8;
	
	/// <summary>
	/// Cumulative rotation and its stopping point, in degrees. The target includes several full
	/// turns, so both run well past 360 during a spin.
	/// </summary>
	float m_spinAngleDegrees               = 0.0f;
	float m_targetAngleDegrees             = 0.0f;
	
	bool  m_isSpinning                     = false;
	/// <summary>
	/// Set when a prize dialog or a failed spin is pending, so the next Event_OnDialogHidden
	/// redraws the prizes and clears it.
	/// </summary>
	bool  m_awardingPrize                  = false;
	bool  m_isActiveButtons                = true;
	/// <summary>
	/// m_isRequiredTimeline asks for a share dialog after a jackpot. m_waitingForTimeline makes
	/// Event_OnDialogHidden ignore dialog closings while that share runs.
	/// </summary>
	bool  m_isRequiredTimeline             = false;
	bool  m_waitingForTimeline             = false;
	/// <summary>
	/// True from the commit request until a success or a non-network failure. While it is set,
	/// Update wraps the angle below 360, so the wheel keeps turning without reaching the target.
	/// </summary>
	bool  m_waitingForCommitResponse       = false;
	bool  m_isRequiredDailyMissionHint     = false;
	
	/// <summary>
	/// Result of the last commit; EndSpin uses it to choose between awarding the prize and handling
	/// the error.
	/// </summary>
	ServerInterface.StatusCode m_serverStatusCode = ServerInterface.StatusCode.Ok;
	int    m_targetAngleIndex     = 0;
	int    m_targetItemId         = 0;
	int    m_targetItemNum         = 0;
	
	StoreContent.StoreEntry m_pendingPurchase = null;
	
	[SerializeField] GameObject      m_spinner           = null;
	[SerializeField] ParticleSystem  m_prizeHighlight    = null;
	[SerializeField] GameObject      m_buttonDecoration  = null;
	[SerializeField] GameObject      m_campaign          = null;
	[SerializeField] UILabel         m_guideText         = null;
	[SerializeField] UILabel         m_campaignText      = null;
	[SerializeField] RouletteButton  m_button            = null;
	[SerializeField] GameObject      m_jackpotCallOut    = null;
	
	[SerializeField] GuiTrigger              m_guiTrigger   = null;
	[SerializeField] MenuSpinItemIcon[]      m_prizes       = null;
	[SerializeField] GameObject[]            m_lightsOn     = null;
	[SerializeField]       float             m_spinSpeed    = 400.0f;        // degrees per second
	[SerializeField]       float             m_slowDownAngle = 540.0f;        // degrees
	[SerializeField]       float             m_angleTolerance = 1.0f;      // degrees
	[SerializeField]       int               m_numberOfSpins = 4;
	[SerializeField]       float             m_prizeLightFadeTime = 1.0f;   // seconds
	[SerializeField]       int               m_replacementPrizeCycles = 32;
	[SerializeField]       int               m_replacementPrizeSlowDownCycles = 8;
	[SerializeField]       float             m_replacementPrizeCycleTimeMin = 0.1f;
	[SerializeField]       float             m_replacementPrizeCycleTimeMax = 0.8f;
	[SerializeField]       AudioClip         m_spinAudio = null;
	[SerializeField]       AudioClip         m_prizeCycleAudio = null;
	[SerializeField]       AudioClip         m_awardPrizeAudio = null;
	[SerializeField]       ParticleSystem    m_spinnerParticles = null;

	Vector3 m_spinnerOrientation = new Vector3();
	/// <summary>
	/// Per-segment light brightness: set to 1 while the pointer is over that segment, then fading
	/// to 0 over m_prizeLightFadeTime.
	/// </summary>
	float[] m_prizeFade = new float[WheelSegments];
	
	
	[SerializeField] GameObject m_tutorialObject = null;
	
	// ========================================================================
	void Start ()
	{
	}
	
	// ------------------------------------------------------------------------
	void Update ()
	{
		// Panel buttons follow m_isActiveButtons only while the trigger is not in a transition.
		if (m_guiTrigger != null && !m_guiTrigger.Transition)
		{
			m_guiTrigger.SetActivePanelButtons(m_isActiveButtons);
		}
		
		if (!m_isSpinning)
		{
			return;
		}
		
		int originalPrizeSlot = AngleToPrize(m_spinAngleDegrees);
		
		if (m_waitingForCommitResponse)
		{
			// Cycle the angle so it doesn't overflow
			m_spinAngleDegrees = m_spinAngleDegrees % 360.0f;
		}
		
		// Speed stays at m_spinSpeed until fewer than m_slowDownAngle degrees remain, then scales
		// with the remaining angle. For example, 400 deg/s with 270 of 540 degrees left gives 200
		// deg/s, multiplied by the frame delta. Because the speed tends to zero near the target,
		// the stop test below fires m_angleTolerance early.
		float spinAngle = Mathf.Min( m_spinSpeed, m_spinSpeed * (m_targetAngleDegrees - m_spinAngleDegrees) / m_slowDownAngle ) * IndependantTimeDelta.DeltaPauseLogin;
		
		m_spinAngleDegrees += spinAngle;
		
		m_spinnerOrientation.z = - m_spinAngleDegrees;
		m_spinner.transform.eulerAngles = m_spinnerOrientation;
		
		// The button decoration turns at a quarter of the wheel's angle.
		m_spinnerOrientation.z = - m_spinAngleDegrees * 0.25f;
		m_buttonDecoration.transform.eulerAngles = m_spinnerOrientation;
		
		int prizeSlot = AngleToPrize( m_spinAngleDegrees );
		// A click sound plays each time the pointer crosses into a new segment.
		if (originalPrizeSlot != prizeSlot)
		{
			Audio.PlayClip( m_spinAudio, false );
		}
		m_prizeFade[prizeSlot] = 1.0f;
		
		UpdatePrizeLights();
		
		if (m_spinAngleDegrees >= (m_targetAngleDegrees - m_angleTolerance))
		{
			// EndSpin clears m_isSpinning before its first yield, so it starts only once per spin.
			StartCoroutine(EndSpin());
		}
	}
	
	//-------------------------------------------------------------------------
	void UpdatePrizeLights ()
	{
		for (int i = 0; i < WheelSegments; i++)
		{
			// Lights fade linearly. With a fade time of 1 s, a full light goes dark after one
			// second. The fade uses Delta, while the spin uses DeltaPauseLogin.
			m_prizeFade[i] = Mathf.Max( 0.0f, m_prizeFade[i] - IndependantTimeDelta.Delta / m_prizeLightFadeTime );
			
			// m_lightsOn needs an entry for each of the WheelSegments segments.
			m_lightsOn[i].GetComponent<UISprite>().alpha = m_prizeFade[i];
		}
	}
	
	// ------------------------------------------------------------------------
	void OnEnable ()
	{
		if (m_guideText != null)
		{
			// DoEnable waits a frame before redrawing, so the guide text is blanked now to avoid
			// showing stale text for that frame.
			m_guideText.text = string.Empty;
		}
		
		StartCoroutine(DoEnable());
		
		TutorialCheck( Tutorial.emId.ROULETTE_GAGE, null, 1.0f );
	}
	
	// ------------------------------------------------------------------------
	IEnumerator DoEnable ()
	{
		m_spinAngleDegrees               = 0.0f;
		m_targetAngleDegrees             = 0.0f;

		m_isSpinning                     = false;
		m_awardingPrize                  = false;
		m_isActiveButtons                = true;
		m_isRequiredTimeline             = false;
		m_waitingForTimeline             = false;
		
		// The state is reset at once, but event registration and the wheel redraw wait one frame.
		yield return null;
		
		foreach ( string interest in m_interests )
		{
			EventDispatch.RegisterInterest(interest, this);
		}
		
		// Skip button particles at first time
		m_button.skipParticles = true;
		
		// The wheel is first drawn from the cached WheelOptions, then a fresh fetch is requested;
		// its success event redraws through the same handler.
		Event_ServerGetWheelOptions_Succeeded(ServerInterface.WheelOptions);
		
		EventDispatch.GenerateEvent("ServerGetWheelOptions");
	}
	
	// ------------------------------------------------------------------------
	bool TutorialCheck( Tutorial.emId id, System.Action action = null, float seconds = 0.0f)
	{
		bool isTutorial = false;
		
		// Starts the first controller whose id matches and whose Check passes. It returns false
		// when none does, so callers can fall back to another tutorial.
		MenuTutorialControler[] ctrls = m_tutorialObject.GetComponents<MenuTutorialControler>();
		if( ctrls != null ){
			for( int i=0; i<ctrls.Length; ++i ){
				MenuTutorialControler ctrl = ctrls[i];
				if( ctrl.tutorialId == id && ctrl.Check() ){
					StartCoroutine(StartTutorial(ctrl, action, seconds));
					isTutorial = true;
					break;
				}
			}
		}
		
		return isTutorial;
	}
	
	// ------------------------------------------------------------------------
	IEnumerator StartTutorial( MenuTutorialControler ctrl, System.Action action, float seconds )
	{
		// Buttons stay inactive during the delay so nothing can be tapped before the tutorial
		// opens.
		m_isActiveButtons = false;
		
		yield return new WaitForSeconds( seconds );
		ctrl.StartTutorial(action);
		
		m_isActiveButtons = true;
	}

	// ------------------------------------------------------------------------
	void OnDisable ()
	{
		foreach ( string interest in m_interests )
		{
			EventDispatch.UnregisterInterest(interest, this);
		}
		
		// Turns off the RingStorage override switched on by a successful purchase, in case the
		// screen closes during a spin.
		RingStorage.FakeEnable = false;
	}
	
	// ------------------------------------------------------------------------
	void Event_ServerGetWheelOptions_Succeeded( ServerWheelOptions wheelOptions )
	{
		RefreshGuidText();
		RefreshJackpotCallOut();
		RefreshChampaign();
		
		// Puts the wheel back to idle: icons redrawn, button enabled, highlight hidden, every
		// light and the spinner particles off.
		SetupWheel();
		
		m_button.ActivateButton();
		
		// Hide spin prize highlight
		m_prizeHighlight.gameObject.SetActiveRecursively(false);
		
		for (int i = 0; i < WheelSegments; i++)
		{
			m_prizeFade[i] = 0.0f;
		}
		
		UpdatePrizeLights();
		
		// Hide spinner particle
		m_spinnerParticles.gameObject.SetActiveRecursively( false );
	}
	
	// ------------------------------------------------------------------------
	void Event_ServerGetWheelOptions_Failed(ServerInterface.StatusCode statusCode)
	{
	}
	
	// ------------------------------------------------------------------------
	int AngleToPrize (float angle)
	{
		// Segments are 45 degrees wide (360 / 8) and centred on multiples of 45, hence the 22.5
		// shift. For 100 degrees: 122.5 / 360 = 0.340, times 8 = 2.72, giving slot 2.
		return (int)(((angle + 22.5f) / 360.0f % 1.0f) * WheelSegments) % WheelSegments;
	}
	
	// ------------------------------------------------------------------------
	void SetupWheel ()
	{
		// One icon is set per server entry, so m_prizes must have at least as many entries as
		// m_items.
		for (int i = 0; i < ServerInterface.WheelOptions.m_items.Length; ++i)
		{
			int itemId = ServerInterface.WheelOptions.m_items[i];
			int itemNum = ServerInterface.WheelOptions.m_itemQuantities[i];
			
			SetPrizeIcon(i, itemId, itemNum, false);
		}
	}
	
	// ------------------------------------------------------------------------
	void RefreshGuidText ()
	{
		// Guide Text
		if (m_guideText != null)
		{
			string guideText = string.Empty;
			
			// During the jackpot value bonus campaign, the server notice message replaces the
			// default jackpot description.
			bool isJackpotValueBonus = ServerInterface.CampaignState.InSession(Campaign.emType.JackPotValueBonus);
			if (isJackpotValueBonus)
			{
				guideText = ServerInterface.NoticeMessage.GetMessage(ServerNoticeMessage.SPIN_GUID_MESSAGE_ID);
			}
			else
			{
				guideText = LanguageStrings.First.GetString("JACKPOT_DESCRIPTION");
			};
			
			m_guideText.text = guideText;
		}
	}
	
	// ------------------------------------------------------------------------
	void RefreshChampaign ()
	{
		if (m_campaign != null)
		{
			bool isCampaign = false;
			if (isCampaign)
			{
				int spinCost = ServerInterface.WheelOptions.m_spinCost;
				bool isFree = (spinCost == 0);
				int rouletteTokenNum = ServerInterface.WheelOptions.m_numRouletteToken;
				rouletteTokenNum += (isFree ? 1 : 0);
				m_campaign.SetActive(0 >= rouletteTokenNum);
				// Campaign Text
				if (m_campaignText != null)
				{
					string campaignText = LanguageStrings.First.GetString("STORE_SELL_TEXT_HALF_PRICE");
					m_campaignText.text = campaignText;
				}
			}
			else
			{
				m_campaign.SetActive(false);
			}
		}
	}
	
	// ------------------------------------------------------------------------
	void RefreshJackpotCallOut ()
	{
		int point = ServerInterface.WheelOptions.m_numJackpotRing;
		JackpotInfo jack = m_jackpotCallOut.GetComponent<JackpotInfo>();
		jack.Point = point;
		jack.Rank = ServerInterface.WheelOptions.m_rouletteRank;
	}
	
	// ------------------------------------------------------------------------
	IEnumerator ReplacePrizes ()
	{
		// The slot is read before the one-frame wait, from the angle at which the wheel stopped.
		int prizeSlot = AngleToPrize(m_spinAngleDegrees);
		yield return null;

		RefreshGuidText();
		RefreshJackpotCallOut();
		RefreshChampaign();
		
		int type = Constants.GetIdType(m_targetItemId);
		// A roulette token prize redraws every slot; any other prize redraws only the won slot
		// from the updated options.
		if (type == Constants.IdType.RouletteToken)
		{
			SetupWheel();
		}
		else
		{
			int itemId = ServerInterface.WheelOptions.m_items[prizeSlot];
			int itemNum = ServerInterface.WheelOptions.m_itemQuantities[prizeSlot];
			SetPrizeIcon(prizeSlot, itemId, itemNum, false);
		}
		Audio.PlayClip( m_prizeCycleAudio, false );
		
		m_button.ActivateButton();
	}
	
	//------------------------------------------------------------------------
	void SetPrizeIcon( int prizeSlot, int prizeItemId, int prizeNum, bool silhouette )
	{
		if (m_prizes[prizeSlot] != null)
		{
			int type = Constants.GetIdType(prizeItemId);
			bool isToken = (type == Constants.IdType.RouletteToken);
			m_prizes[prizeSlot].Init( prizeItemId, prizeNum, isToken );
			// The silhouette flag hides the icon entirely; every call in this class passes false.
			m_prizes[prizeSlot].gameObject.SetActiveRecursively(!silhouette);
		}
	}

	// ------------------------------------------------------------------------
	IEnumerator EndSpin ()
	{
		m_isSpinning = false;
		
		m_spinnerParticles.Stop();

		// m_serverStatusCode was set by a commit handler, because the wheel cannot reach its
		// target while the commit is pending.
		if (m_serverStatusCode == ServerInterface.StatusCode.Ok)
		{
			int prizeWon = AngleToPrize(m_spinAngleDegrees);
			
			// Turn highlight on
			m_prizeHighlight.gameObject.SetActiveRecursively(true);
			// The target angle sits inside the chosen segment, so prizeWon equals
			// m_targetAngleIndex here.
			m_prizeHighlight.gameObject.transform.position = m_prizes[prizeWon].transform.position;
			ParticlePlayer.Play( m_prizeHighlight );
			
			Audio.PlayClip( m_awardPrizeAudio, false );
			
			yield return new WaitForSeconds(1.0f);
			
			AwardPrize();
		}
		else
		{
			// Set even on failure so the next closed dialog (or, with no dialog, the call below) runs
			// ReplacePrizes and re-enables the button.
			m_awardingPrize = true;
			if (m_serverStatusCode == ServerInterface.StatusCode.NotEnoughRedStarRings)
			{
				// The store's not-enough dialog is the one whose closing will reset the wheel.
				StoreContent.StoreEntry storeEntry = StoreContent.GetStoreEntry(StoreContent.emGroup.Roulette);
				StorePurchases.DisplayNotEnoughDialog(storeEntry);
			}
			else
			{
				// No dialog follows, so the wheel is made ready again at once.
				m_isRequiredDailyMissionHint = false;
				Event_OnDialogHidden();
			}
		}
		
		// Ends the RingStorage override set when the purchase succeeded.
		RingStorage.FakeEnable = false;
	}
	
	// ------------------------------------------------------------------------
	public void SaveSpinDate ()
	{
		long currentTime = Utility.GetCurrentUnixTime();
		// Stored as the Unix time in seconds under the key Spin_Date.
		PlayerPrefs.SetString(MakeKey("Date"), currentTime.ToString());
		PlayerPrefs.Save();
	}
	
	// ------------------------------------------------------------------------
	bool CheckPrevSpinDate ()
	{
		bool result = false;
		
		string timeDef = "0";
		string strTime = PlayerPrefs.GetString(MakeKey("Date"), timeDef);
		// The default of 0 maps to the Unix epoch, which never falls on today, so with no saved
		// spin the result is false.
		System.DateTime prevTime = Utility.GetLocalDateTime(long.Parse(strTime));
		System.DateTime targetTime = Utility.GetLocalDateTime(Utility.GetCurrentUnixTime());
		
		// True only when the saved spin and now fall on the same local calendar day.
		if (prevTime.Year == targetTime.Year && prevTime.Month == targetTime.Month && prevTime.Day == targetTime.Day)
		{
			result = true;
		}
		
		return result;
	}
	
	// ------------------------------------------------------------------------
	string MakeKey (string key)
	{
		return "Spin_" + key;
	}
	
	// ------------------------------------------------------------------------
	void Event_OnDialogHidden ()
	{
		// Each closed dialog advances one step: the timeline share first, then the daily mission
		// hint. Only when neither is pending are the highlight cleared, the prizes replaced and
		// the buttons re-enabled. Closings during the share are ignored; WaitTimeline calls back
		// here when it is done.
		if (m_waitingForTimeline)
		{
			return;
		}
		
		if (m_isRequiredTimeline)
		{
			m_waitingForTimeline = true;
			StartCoroutine(WaitTimeline());
			return;
		}
		
		if (m_isRequiredDailyMissionHint)
		{
			m_isRequiredDailyMissionHint = false;
			// The flag is cleared before the hint is shown, so the remaining steps run on a later
			// Event_OnDialogHidden.
			StartCoroutine(WaitDailyMissionHint());
			return;
		}
		
		if ( m_awardingPrize )
		{
			// Hide spin prize highlight
			m_prizeHighlight.gameObject.SetActiveRecursively(false);
			
			StartCoroutine(ReplacePrizes());
			m_awardingPrize = false;
		}
		m_isActiveButtons = true;
	}
	
	//--------------------------------------------------------------------
	IEnumerator WaitTimeline ()
	{
		yield return null;
		
		string inputText = LanguageStrings.First.GetString("ACTIVITYFEED_JACKPOT");
		Timeline.Instance.CallDialog("DIALOG_FRIEND_MESSAGE_CONFIRM_SHARE_SCORE_BODY", SocialPlatform.TimelineType.GetItem, inputText);
		
		// Polls the Timeline singleton until its dialogs have all finished.
		while (!Timeline.Instance.IsFinish)
		{
			yield return null;
		}
		
		m_isRequiredTimeline = false;
		m_waitingForTimeline = false;
		Event_OnDialogHidden();
	}
	
	//--------------------------------------------------------------------
	IEnumerator WaitDailyMissionHint ()
	{
		yield return null;
		
		string message = LanguageStrings.First.GetString("SONICHINT_ROULETTEMORE");
		PopupHint dialog = PopupBase.Create<PopupHint>(DialogStack.Type.HintPopup, true);
		dialog.SetMessageContent(message);
	}
	
	// ========================================================================
	void AwardPrize ()
	{	
		int itemId             = m_targetItemId;
		int itemNum            = m_targetItemNum;
		
		int index   = Constants.GetIdIndex(itemId);
		int type    = Constants.GetIdType(itemId);
		string message = string.Empty;
		m_isRequiredTimeline = false;
		// Roulette tokens are told apart by index: 0, 1 and 2 select the big, super and jackpot
		// messages, and only the jackpot requests a timeline share. Token quantities are shown as
		// 0.
		if (type == Constants.IdType.RouletteToken)
		{
			switch(index)
			{
			case 0: message = LanguageStrings.First.GetString("SPIN_BIG");     break;
			case 1: message = LanguageStrings.First.GetString("SPIN_SUPER");   break;
			case 2: 
					message = LanguageStrings.First.GetString("SPIN_JACKPOT");
					m_isRequiredTimeline = true;
					break;
			}
			
			itemNum = 0;
		}
		else
		{
			message = DataMediator.MakeAcquiredMessage(itemId, itemNum);
		}
		
		PopupReward dialog = PopupBase.Create<PopupReward>(DialogStack.Type.RewardPopup);
		dialog.SetContent(itemId, message, itemNum);
		
		// On OK, the spin tutorial is tried first. The second tutorial is tried only if the first
		// does not start and the previous spin was on the same day. The date is saved after that
		// check, so the check compares against the spin before this one.
		dialog.TriggerOkButton = () =>
		{			
			// Tutorial
			if (!TutorialCheck( Tutorial.emId.ROULETTE_SPIN, null, 1.0f ) && CheckPrevSpinDate())
			{
				TutorialCheck( Tutorial.emId.ROULETTE_STOP_SPICE2, null, 1.0f );
			}
			
			SaveSpinDate();
		};
		dialog.VisibleOkButton    = true;
		dialog.VisibleCloseButton = false;
		dialog.VisibleBackButton  = false;
		
		// Makes the reward dialog's closing continue on to ReplacePrizes.
		m_awardingPrize = true;
	}

	// ------------------------------------------------------------------------
	void Trigger_SpinThatWheel ()
	{
		if (ServerInterface.WheelOptions.m_numRemaining > 0)
		{
			m_pendingPurchase = StoreContent.GetStoreEntry(StoreContent.emGroup.Roulette);
			
			// The spin is free whenever a token is held; otherwise it costs the server's spin
			// cost. For example, 0 tokens and a cost of 5 charge 5.
			int cost = (0 < ServerInterface.WheelOptions.m_numRouletteToken) ?
						0 : ServerInterface.WheelOptions.m_spinCost;
			m_pendingPurchase.numCost = cost;
			
			// The hint is wanted only for a free spin while the daily mission is incomplete, and
			// only when IsNewMission accepts the stored time, which is then replaced with now.
			m_isRequiredDailyMissionHint = (cost == 0 && !DailyMission.instance.IsCompleted());
			if (m_isRequiredDailyMissionHint)
			{
				string strTime = PlayerPrefs.GetString(HINT_PREF_KEY, "0");
				long prevTime = long.Parse(strTime);
				
				if (DailyMission.instance.IsNewMission(prevTime))
				{
					prevTime = Utility.GetCurrentUnixTime();
					PlayerPrefs.SetString(HINT_PREF_KEY, prevTime.ToString());
					PlayerPrefs.Save();
				}
				else
				{
					m_isRequiredDailyMissionHint = false;
				}
			}
			
			StorePurchases.RequestPurchase(StoreContent.emGroup.Roulette, 0, StorePurchases.LowCurrencyResponse.PurchaseCurrencyAndItem);
		}
		else
		{
			// With no spins remaining, an alert is shown instead of a purchase.
			string message = LanguageStrings.First.GetString("ALERT_00");
			PopupMessage dialog = PopupBase.Create<PopupMessage>(DialogStack.Type.MessagePopup);
			dialog.SetMessageContent(message);
		}
		
		// Buttons are disabled in both branches until Event_OnDialogHidden re-enables them.
		m_isActiveButtons = false;
	}
	// ------------------------------------------------------------------------
	void Event_OnStorePurchaseCompleted (StoreContent.StoreEntry thisEntry, StorePurchases.Result result)
	{
		// Ignores completions for other store entries; only the entry stored in
		// Trigger_SpinThatWheel counts.
		if (m_pendingPurchase != thisEntry)
		{
			return;
		}
		
		if (result == StorePurchases.Result.Success)
		{
			RequestServerCommitWheelSpin();
			
			RingStorage.FakeEnable = true;
			// Deducts the cost from the local ring total right away.
			RingStorage.TotalStarRings -= m_pendingPurchase.numCost;
		}
		
		// Cleared on failure too, so a later completion for the same entry is ignored.
		m_pendingPurchase = null;
	}
	// ------------------------------------------------------------------------
	void RequestServerCommitWheelSpin()
	{
		// Cycle the angle so it doesn't overflow
		m_spinAngleDegrees = m_spinAngleDegrees % 360.0f;

		// The winning slot comes from the cached options before the commit is sent.
		m_targetAngleIndex = ServerInterface.WheelOptions.m_itemWon;
		m_targetItemId         = ServerInterface.WheelOptions.m_items[m_targetAngleIndex];
		m_targetItemNum        = ServerInterface.WheelOptions.m_itemQuantities[m_targetAngleIndex];
		// For example, 4 spins, slot 3 and a tolerance of 1 give 1440 + 135 + 1 = 1576 degrees.
		m_targetAngleDegrees   = ( m_numberOfSpins * 360 ) + ( m_targetAngleIndex * 45.0f ) + m_angleTolerance;
		
		// A time-based offset of up to 22 degrees either way keeps the stop off the segment
		// centre. For example, 500 ms gives 1 - 0.25 = 0.75, times 22 = 16.5, made negative in the
		// first half of each minute. The spin stops m_angleTolerance short of the target, so it
		// ends within 22 of the centre, inside the 22.5 half-segment.
		float m = (float)DCTime.GetCurrentTime().Millisecond / 1000f;
		float angle = 1f - m * m;
		if (DCTime.GetCurrentTime().Second < 30)
		{
			angle = -angle;
		}
		m_targetAngleDegrees += angle * 22f;

		m_button.DeactivateButton();
		EventDispatch.GenerateEvent("ServerCommitWheelSpin");
		m_waitingForCommitResponse = true;
		
		m_isSpinning = true;
		m_spinnerParticles.gameObject.SetActiveRecursively( true );
		ParticlePlayer.Play( m_spinnerParticles );
	}
	
	// ------------------------------------------------------------------------
	void Event_ServerCommitWheelSpin_Succeeded( ServerPlayerState playerState, ServerWheelOptions wheelOptions )
	{
		// Stops the angle wrap in Update, so the wheel now slows down toward its target.
		m_waitingForCommitResponse = false;
		m_serverStatusCode = ServerInterface.StatusCode.Ok;
		
		RefreshGuidText();
		RefreshChampaign();
	}
	
	// ------------------------------------------------------------------------
	void Event_ServerCommitWheelSpin_Failed(ServerInterface.StatusCode statusCode)
	{
		if (!NetBase.IsUnavailableFailed(statusCode))
		{
			// A refusal the screen answers (such as too few red star rings) releases the wheel to
			// stop; for the others the error watcher sends the request again or resets the game, and
			// the wheel keeps spinning until the answer.
			m_waitingForCommitResponse = false;
		}
		
		// Kept even for network failures; a later success overwrites it with Ok.
		m_serverStatusCode = statusCode;
	}
	
	// ------------------------------------------------------------------------
}
