/*
 * Drives the chao roulette screen: a wheel of eight prize slots that spins while a purchased spin
 * is committed to the server and stops on the slot the server awarded. A spin button calls
 * SpinThatWheel, which asks the store for a purchase; a completed purchase sends the commit and
 * starts the spin, and the commit reply sets the stop angle. Update advances the angle each frame
 * until it reaches the target, then EndSpin shows the win or the failure, and AwardPrize and
 * AwardPrizeEnd show their popups one after another before the icons and buttons are reset. Server
 * and store results arrive through the Event_ handlers registered in DoEnable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Belletra;

public class RouletteChao : MonoBehaviour
{
    public static readonly Dictionary< int, string > s_prizeIconsDic = new Dictionary< int, string >{
		{ 0,    "icon_spegg_00" },
		{ 1,    "icon_spegg_00" },
		{ 2,    "icon_spegg_00" },
	};

	
	[SerializeField] float m_spinSpeed = 400f; // degrees per second
	[SerializeField] float m_slowDownAngle = 45f * 12f; // the angle at which we start slowing down
	[SerializeField] float m_angleTolerance = 1f;  // the allowed margin of error in stopping at the right place
	
	[SerializeField] int m_numberOfSpins = 4;  // how many full circles we will spin before slowing down
	
	[SerializeField] float m_prizeLightFadeTime = 1f; // how long it takes the highlight on the prize to fade out
	[SerializeField] int m_replacementPrizeCycles = 32; // how many frames to cyle prize icons when we don't have something to display
	[SerializeField] int m_replacementPrizeSlowDownCycles = 8; // how many frames to cyle prize icons when we don't have something to display
	[SerializeField] float m_replacementPrizeCycleTimeMin = 0.1f;
	[SerializeField] float m_replacementPrizeCycleTimeMax = 0.8f;
	
	private float m_spinAngleDegrees;  // the current angle of the Spinner in degrees
	
	/// <summary>
	/// Set to whole turns plus tolerance and a random offset when the commit is sent, then moved
	/// forward by the won slot times 45 degrees when the reply arrives.
	/// </summary>
	private float m_targetAngleDegrees;  // the target angle in degrees - used for spinning fast
	
	private bool m_isSpinning;  // are we spinning the wheel?
	private bool m_awardingPrize;  // has a chao been won?

	private bool m_isRequiredSpEgg; // isSpecialEgg - SpEggをもらえるか？

	// ポップアップ後に時限管理を作るかどうか
	private bool m_isRequiredTimeline;
	
	/// <summary>
	/// Reused for both the wheel and the button decoration rotation; only z is written.
	/// </summary>
	private Vector3 m_spinnerOrientation = new Vector3();
	
	/// <summary>
	/// Filled in Start with one icon per non-null prize object; SetPrizeIcon reads it by slot
	/// index.
	/// </summary>
	private List< MenuChaoEggIcon > m_iconList = new List< MenuChaoEggIcon >();
	
	[SerializeField] GameObject m_spinner;  // the actual geometry that rotates
	[SerializeField] ParticleSystem m_prizeHighlight; // the particle highlight for the won prize
	
	[SerializeField] UILabel m_guideText; // 説明Text...
	
	/// <summary>
	/// One value per segment: set to 1 when the pointer passes a slot and decayed toward 0 in
	/// UpdatePrizeLights. m_lightsOn must supply at least WheelSegments entries.
	/// </summary>
	private float[] m_prizeFade = new float[WheelSegments]; // how bright each of the lights on the prizes are
	
	/// <summary>
	/// Indexed by the integer value of ChaoSpinType, so the array order must follow that enum.
	/// </summary>
	[SerializeField] RouletteChaoButton[] m_buttonObject;

	[SerializeField] GameObject m_eggCallOut;
	
	[SerializeField] GuiTrigger m_guiTrigger;

	[SerializeField] private GameObject[] m_prizes;					// ご褒美のChao.
	[SerializeField] private MenuChaoEggIcon m_iconTemplate;		// Iconテンプレート.
	[SerializeField] private GameObject[] m_lightsOn;				// 光ってるフレーム.


	[SerializeField] AudioClip m_spinAudio;
	[SerializeField] AudioClip m_prizeCycleAudio;
	[SerializeField] AudioClip m_awardPrizeAudio;
	
	[SerializeField] ParticleSystem m_spinnerParticles;
	
	[SerializeField] GameObject m_tutorialObject;

	PopupChao m_popupChao;
	
	private bool m_waitingForCommitResponse; // did we send a commit to the server that we haven't got a response for yet?

	/// <summary>
	/// Eight slots of 45 degrees each; AngleToPrize also writes 45 degrees directly, so the two
	/// values go together.
	/// </summary>
	private const int WheelSegments = 8;
	/// <summary>
	/// Count shown on each slot icon for the RSR wheel; the other wheels show NormalEggNum.
	/// </summary>
	private const int RSREggNum = 3;
	private const int NormalEggNum = 1;
	
	/// <summary>
	/// Each name has a matching Event_ handler in this class; DoEnable registers all of them and
	/// OnDisable unregisters them.
	/// </summary>
	static string[] m_interests = new string[]
	{
		"OnDialogHidden",
		"ServerGetChaoWheelOptions_Succeeded",
		"ServerGetChaoWheelOptions_Failed",
		"ServerCommitChaoWheelSpin_Succeeded",
		"ServerCommitChaoWheelSpin_Failed",
		"OnStorePurchaseCompleted",
	};
	
	/// <summary>
	/// Written only by the commit handlers; EndSpin treats anything but Ok as a failed spin.
	/// </summary>
	private ServerInterface.StatusCode m_serverStatusCode;
	/// <summary>
	/// The store entry this screen is waiting on. Purchase results for any other entry are ignored,
	/// and it is cleared after each matching result.
	/// </summary>
	private StoreContent.StoreEntry m_pendingPurchase;
	
	private ServerChaoSpinResult m_chaoSpinResult; // what prize was awarded by the server
	
	private ServerConstants.ChaoSpinType m_chaoSpinType;
	
	private bool m_isRateInfo;

	/// <summary>
	/// Clones the icon template under each prize object and numbers it with the prize index. A null
	/// prize is skipped without leaving a gap, so list positions match prize indices only when
	/// every prize is set.
	/// </summary>
	void Start()
	{
		if( null != m_prizes ){
			for( int i = 0; i < m_prizes.Length; ++i ){
				if( null != m_prizes[ i ] ){
					var iconObject = NGUITools.AddChild( m_prizes[ i ], m_iconTemplate.gameObject );
					iconObject.name = m_iconTemplate.gameObject.name + i.ToString();
					
					var icon = iconObject.GetComponent< MenuChaoEggIcon >();
					icon.SetIndex( i );
					
					m_iconList.Add( icon );
				}
			}
		}
	}
	
	/// <summary>
	/// Runs only while spinning: it moves the angle, rotates the wheel and the active button's
	/// decoration, ticks on slot changes, lights the current slot and ends the spin once the target
	/// is reached.
	/// </summary>
	void Update()
	{
		if(m_isSpinning)
		{
			int previousPrizeSlot = AngleToPrize(m_spinAngleDegrees);
	
			
			// While the reply is pending, the angle wraps below 360, so it can never reach the
			// target, which lies several full turns away. The wheel therefore loops until a commit
			// handler clears the flag.
			if(m_waitingForCommitResponse)
			{
				// if we're waiting for a response from the server then loop getting there
				m_spinAngleDegrees = m_spinAngleDegrees % 360.0f;
			}
			
			// % start * speed + % end * speed = range, therefore % end * speed = range - start * speed
			// (1 - start) * speed = range
			// speed = range / (1- start)
			
			float angleDelta = Mathf.Min(m_spinSpeed, m_spinSpeed * (m_targetAngleDegrees - m_spinAngleDegrees) / m_slowDownAngle) * IndependantTimeDelta.DeltaPauseLogin;
			m_spinAngleDegrees += angleDelta;
			
			// The angle is applied negated on the z axis; the decoration below uses a quarter of
			// the same angle.
			m_spinnerOrientation.z = -m_spinAngleDegrees;
			m_spinner.transform.eulerAngles = m_spinnerOrientation;
			
			m_spinnerOrientation.z = -m_spinAngleDegrees * 0.25f; // 1/4 of the speed rotation
			
			m_buttonObject[(int)m_chaoSpinType].decoration.transform.eulerAngles = m_spinnerOrientation;
			
			int prizeSlot = AngleToPrize(m_spinAngleDegrees);
			// A tick sound plays once each time the pointer crosses into a new slot.
			if(previousPrizeSlot != prizeSlot)
			{
				Audio.PlayClip(m_spinAudio, false);
			}
			
			m_prizeFade[prizeSlot] = 1.0f; // bright highlight when over a prize
			UpdatePrizeLights();
			
			// EndSpin clears m_isSpinning before its first yield, so this branch fires only once
			// per spin.
			if(m_spinAngleDegrees >= m_targetAngleDegrees - m_angleTolerance)
			{
				// finished spinning - show particles and award prize
				StartCoroutine(EndSpin());
			}
		}
	}
	
	/// <summary>
	/// Decays every light by the frame time divided by the fade time; with the default of 1 second,
	/// a fully lit slot goes dark in one second. The value is clamped at 0 and copied to the light
	/// sprite's alpha.
	/// </summary>
	void UpdatePrizeLights()
	{
		for(int i = 0; i < WheelSegments; i++)
		{
			m_prizeFade[i] = Mathf.Max(0.0f, m_prizeFade[i] - IndependantTimeDelta.Delta / m_prizeLightFadeTime);
			
			m_lightsOn[i].GetComponent< UISprite >().alpha = m_prizeFade[i];
		}
	}

	/// <summary>
	/// Each time the screen is shown, the guide text is cleared until the options fill it again,
	/// and tutorial _3 may start after one second.
	/// </summary>
	void OnEnable()
	{
		if(null != m_guideText)
        {
			m_guideText.text = string.Empty;
		}
		
		StartCoroutine(DoEnable());
		
		// チャオガシャ攻略チュートリアル
		TutorialCheck(Constants.Tutorial.emId._3, null, 1.0f);
		
		// レート表示ガード
		m_isRateInfo = false;
	}

	/// <summary>
	/// Resets the spin state, waits one frame, then registers for events. It applies the cached
	/// wheel options at once so the screen is filled before any server reply, then asks for fresh
	/// options, which arrive through the registered success handler.
	/// </summary>
	IEnumerator DoEnable()
	{
		m_spinAngleDegrees = 0.0f;
		m_targetAngleDegrees = 0.0f;
		m_isSpinning = false;
		m_awardingPrize = false;
		// Resetting to Normal matters because Update picks the rotated button decoration by this
		// value.
		m_chaoSpinType = ServerConstants.ChaoSpinType.Normal;

		yield return null; // wait a frame to make sure all timers are reset
		
		foreach( string interest in m_interests )
		{
			EventDispatch.RegisterInterest(interest, this);
		}
		
		Event_ServerGetChaoWheelOptions_Succeeded(ServerInterface.ChaoWheelOptions, ServerInterface.ChaoWheelOptionsRSR);
		EventDispatch.GenerateEvent("ServerGetChaoWheelOptions");
	}
	
	/// <summary>
	/// Starts only the first controller with the given id whose Check passes, and returns whether
	/// one started; the tutorial itself begins after the given delay.
	/// </summary>
	bool TutorialCheck(Constants.Tutorial.emId id, System.Action action, float seconds)
	{
		bool ret = false;
		
		MenuTutorialControler[] ctrls = m_tutorialObject.GetComponents<MenuTutorialControler>();
		if( null != ctrls )
		{			
			for(int i = 0; i < ctrls.Length; ++i){
				MenuTutorialControler ctrl = ctrls[i];
				
				if(ctrl.tutorialId == id && ctrl.Check())
				{
					StartCoroutine(StartTutorial(ctrl, action, seconds));
					ret = true;
					break;
				}
			}
		}

		return ret;
	}
	
	/// <summary>
	/// Spin buttons are marked disabled during the delay and re-enabled before the tutorial starts.
	/// The flag reaches the button blocker only the next time ActivateButton runs.
	/// </summary>
	IEnumerator StartTutorial(MenuTutorialControler ctrl, System.Action action, float seconds)
	{
		// choaボタン、各スピンボタンを押下不可にする.
        for(int i = 0; i < m_buttonObject.Length; ++i){
            m_buttonObject[i].enabled = false;
        }
		ctrl.SetAllButton(false);
		
		yield return new WaitForSeconds( seconds );
		
		// 押下可にする.
		for(int i = 0; i < m_buttonObject.Length; ++i){
            m_buttonObject[i].enabled = true;
        }
		
		ctrl.StartTutorial(action);
	}
	
	/// <summary>
	/// Unregisters every interest so a hidden screen does not react to server or store events, and
	/// clears RingStorage.FakeEnable, which a completed purchase sets.
	/// </summary>
	void OnDisable()
	{
		foreach( string interest in m_interests ){
			EventDispatch.UnregisterInterest(interest, this);
		}
		
		RingStorage.FakeEnable = false;
	}

	/// <summary>
	/// Both parameters are ignored; the handler reads the options from ServerInterface, the same
	/// values DoEnable passes in. It is skipped while spinning so that a refresh mid-spin does not
	/// reactivate buttons or reset the lights. Otherwise it rebuilds the icons, reactivates every
	/// spin button and turns all slot lights, highlight and spinner particles off.
	/// </summary>
	void Event_ServerGetChaoWheelOptions_Succeeded(ServerChaoWheelOptions chaoWheelOptions, ServerChaoWheelOptions chaoWheelOptionsRSR)
	{
		// スピン発生中の場合、処理を行わない.
		if(m_isSpinning){
			return;
		}
		
		RefreshGuidText();
		
		// 回転物.
		SetupWheelIcon(ServerInterface.ChaoWheelOptions.SpinType);

		// スピン可能にする.
		for(int i = 0; i < m_buttonObject.Length; ++i){
			m_buttonObject[i].ActivateButton();
		}

		// スピン後のパーティクルを非表示.
		m_prizeHighlight.gameObject.SetActiveRecursively(false);
		
		// 終了時に点灯しているオブジェクトを非表示にする.
		for(int i = 0; i < WheelSegments; ++i){
			m_prizeFade[i] = 0;
		}
		
		UpdatePrizeLights();
		
		m_spinnerParticles.gameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// ポップアップ失敗時.
	/// </summary>
	void Event_ServerGetChaoWheelOptions_Failed(ServerInterface.StatusCode statusCode)
	{
	}

	/// <summary>
	/// Shifts the angle by half a segment so each slot covers 22.5 degrees on either side of its
	/// centre, keeps the fraction of a turn and scales it to eight slots. For 1575 degrees: 1597.5
	/// / 360 = 4.4375, fraction 0.4375, times 8 = 3.5, which truncates to slot 3.
	/// </summary>
	int AngleToPrize(float angle)
	{
		return (int)((angle + 45.0f / 2.0f) / 360.0f % 1.0f * WheelSegments) % WheelSegments;
	}
	
	/// <summary>
	/// 現在のラインナップを反映. 
	/// </summary>
	void SetupWheelIcon(ServerConstants.ChaoSpinType type)
	{
		// Fills the slot icons from the RSR options when type is RSR and from the normal options
		// otherwise, each showing RSREggNum or NormalEggNum. The special egg count and the choice
		// of visible buttons always come from the normal options, whichever type was passed.
		bool isRSR = ( type == ServerConstants.ChaoSpinType.RSR );
		
		ServerChaoWheelOptions options = ( true == isRSR )? ServerInterface.ChaoWheelOptionsRSR : ServerInterface.ChaoWheelOptions;
		
		for(int i = 0; i < options.Rarities.Length; ++i)
		{
			int num = ( true == isRSR )? RSREggNum : NormalEggNum;
			
			int prizeRarity = options.Rarities[i];
			SetPrizeIcon( i, prizeRarity, num, isRSR, false );
		}
		
		int specialNum = ServerInterface.ChaoWheelOptions.NumSpecialEggs;
		MenuSpecialEggInfo specialInfo = m_eggCallOut.GetComponent< MenuSpecialEggInfo >();
		specialInfo.Num = specialNum;
		specialInfo.Type = type;

		bool isSpecial = ( ServerInterface.ChaoWheelOptions.SpinType == ServerConstants.ChaoSpinType.Special );
		// The Normal and RSR buttons show only when the spin type is not Special.
		m_buttonObject[(int)ServerConstants.ChaoSpinType.Special].gameObject.SetActive( isSpecial );
		m_buttonObject[(int)ServerConstants.ChaoSpinType.Normal].gameObject.SetActive( !isSpecial );
		m_buttonObject[(int)ServerConstants.ChaoSpinType.RSR].gameObject.SetActive( !isSpecial );
		
		// 卵の個数吹き出しを表示.
		m_eggCallOut.SetActiveRecursively( true );
	}
	
	/// <summary>
	/// 文章リフレッシュ
	/// </summary>
	void RefreshGuidText(){
		// 説明テキストを返す.
		if(null != m_guideText){
			// While the normal roulette cost campaign is in session, the guide shows the server
			// notice message; otherwise it shows the localized default text.
			string message = string.Empty;
			
			bool isSession = ServerInterface.CampaignState.InSession( Constants.Campaign.emType.ChaoRouletteCost );
			if( true == isSession ){
				message = ServerInterface.NoticeMessage.GetMessage( ServerNoticeMessage.CHAO_SPIN_GUID_MESSAGE_ID );
			}
			else{
				message = LanguageStrings.First.GetString( "TUTORIAL_MENU07" );
			}
			
			m_guideText.text = message;
		}
	}
	
	/// <summary>
	/// Waits a frame after the award flow, then refreshes the text and icons from the current
	/// options and reactivates the spin buttons, which may replay the free-spin particles on a free
	/// button.
	/// </summary>
	IEnumerator ReplacePrizes()
	{
		int prizeSlot = AngleToPrize(m_spinAngleDegrees);
		yield return null;
		
		RefreshGuidText();
		
		// 回転物.
		SetupWheelIcon(ServerInterface.ChaoWheelOptions.SpinType);
		
		// ボタンを有効.
		for(int i = 0; i < m_buttonObject.Length; ++i){
			m_buttonObject[i].ActivateButton();
		}
		
		Audio.PlayClip(m_prizeCycleAudio, false);
	}

	
	/// <summary>
	/// Set the Prize slot to show the given prize and for how many uses
	/// </summary>
	void SetPrizeIcon(int prizeSlot, int prizeRarity, int num, bool isRSR, bool silhouette)
	{
		// For RSR only the RSR flag is set and the rarity is not written; other wheels clear the
		// flag and set the rarity. A true silhouette flag hides the icon.
		if(null != m_iconList){
			var icon = m_iconList[prizeSlot];
			if( true == isRSR ){
				icon.IsEggRSR = isRSR; // RSRの場合、確定でnormalは存在せず.
			}
			else{
				icon.IsEggRSR = false; // RSRじゃない場合、確定でRSRは存在せず.
				icon.Rarity = prizeRarity;
			}
			icon.SetNum( num );
			icon.gameObject.SetActive( !silhouette );
		}
	}
	
	/// <summary>
	/// With an Ok reply, the highlight moves to the slot under the pointer, which the commit
	/// handler made the won slot, and AwardPrize runs after one second. On any failure the award
	/// flow runs only to restore the screen, a store dialog is offered when rings or red star rings
	/// were short, and the panel buttons are enabled at once.
	/// </summary>
	IEnumerator EndSpin()
	{
		m_isSpinning = false;
		m_spinnerParticles.Stop();
		
		if(ServerInterface.StatusCode.Ok == m_serverStatusCode)
		{
			// award the prize
			int prizeWon = AngleToPrize(m_spinAngleDegrees);
			
			m_prizeHighlight.gameObject.SetActiveRecursively(true);
			m_prizeHighlight.gameObject.transform.position = m_prizes[prizeWon].transform.position;
			ParticlePlayer.Play(m_prizeHighlight);
			
			yield return new WaitForSeconds(1.0f);
			
			StartCoroutine(AwardPrize());
		}
		else
		{
			// Setting the flag makes AwardPrizeEnd hide the highlight, rebuild the icons and
			// reactivate the buttons even though nothing was won.
			m_awardingPrize = true;
			StartCoroutine(AwardPrizeEnd());
			
			//ダイアログ出す.
			if(ServerInterface.StatusCode.NotEnoughRings == m_serverStatusCode || ServerInterface.StatusCode.NotEnoughRedStarRings == m_serverStatusCode){
				StoreContent.emGroup storeGroup = m_chaoSpinType == ServerConstants.ChaoSpinType.RSR ? StoreContent.emGroup.ChaoWheelRSR : StoreContent.emGroup.ChaoWheel;
				StoreContent.StoreEntry storeEntry = StoreContent.GetStoreEntry( storeGroup );
				StorePurchases.DisplayNotEnoughDialog( storeEntry );
			}
			
			m_guiTrigger.SetActivePanelButtons( true );
		}
		// Clears the flag that the completed purchase set, on both paths.
		RingStorage.FakeEnable = false;
	}
	
	/// <summary>
	/// Shows one chao popup per acquired chao and waits for each dialog to go idle before showing
	/// the next. Each popup's state combines the server's chao data with the dealing and invite
	/// values of the player's current state for that id. Any chao of rarity 2 or more flags a
	/// timeline share for AwardPrizeEnd.
	/// </summary>
	IEnumerator AwardPrize()
	{
		yield return null;
		
		List<ServerChaoData> chaoList = m_chaoSpinResult.AcquiredChaoList;
		for( int i = 0; i < chaoList.Count; ++i )
		{
			ServerChaoState state = ServerInterface.PlayerState.ChaoStateById( chaoList[i].Id );
			state = new ServerChaoState( chaoList[i], state.Dealing, state.NumInvite );
			
			m_popupChao = PopupBase.Create< PopupChao >( DialogStack.Type.ChaoPopup ) as PopupChao;
			m_popupChao.SetContentByState( state , true );
			m_popupChao.SetButtonType(PopupChao.emOkButtonType.LeaderOrSub );	// LEADER, BACK
			m_popupChao.VisibleBackButton = true;
			m_popupChao.AudioClipObject = m_awardPrizeAudio;

			// Rare以上は、ダイアログシェア。
			m_isRequiredTimeline |= ( 2 <= state.Rarity );
			
            GuiTrigger dialogGuiTrigger = DialogStack.GetDialogTrigger( DialogStack.Type.ChaoPopup );
            do
            {
                yield return null;
            } while(false == dialogGuiTrigger.Idling);
		}

		// Copied here for AwardPrizeEnd, which clears it after showing the special egg popup.
		m_isRequiredSpEgg = m_chaoSpinResult.IsRequiredSpEgg;
		
		m_awardingPrize = true;
		StartCoroutine(AwardPrizeEnd());
	}
	
	/// <summary>
	/// Tries tutorial _4 first. Only if that one does not start is tutorial _13 tried, and only for
	/// a chao of rarity above 0. Whichever tutorial starts blocks the chao popup's buttons until
	/// TutorialPopupEnd unblocks them.
	/// </summary>
	IEnumerator CheckTutorialPopup( int id, float seconds )
	{
		yield return null;
		
		// boolだと、一回再生した時点でfalseになってしまうので、idにして、.
		
		if( TutorialCheck(Constants.Tutorial.emId._4, TutorialPopupEnd, seconds) )
		{
			if(null != m_popupChao)
			{
				m_popupChao.SetButtonBlock( true );
			}
		}
		else
		{
			bool isRare = false;
			ServerChaoState state = ServerInterface.PlayerState.ChaoStateById( id );

			// SSR以外
			isRare = ( 0 < state.Rarity );
			// 連続ガシャ ガイド用に拡大
			if(isRare && TutorialCheck(Constants.Tutorial.emId._13, TutorialPopupEnd, seconds))
			{
				if(null != m_popupChao)
				{
					m_popupChao.SetButtonBlock( true );
				}
			}
		}
	}
	
	/// <summary>
	/// Callback handed to the tutorial; it releases the popup buttons that CheckTutorialPopup
	/// blocked.
	/// </summary>
	void TutorialPopupEnd()
	{
		m_popupChao.SetButtonBlock( false );
	}

	/// <summary>
	/// Runs the post-spin popups in a fixed order, each waiting until closed: timeline share,
	/// special egg reward, then one reward popup per extra item in the spin result. A failed spin
	/// leaves the result null, so the item popups are skipped. Each flag is cleared before its
	/// dialog so a later run does not repeat it. Only when m_awardingPrize is set does it hide the
	/// highlight, start ReplacePrizes and re-enable the panel buttons; both callers set it first.
	/// </summary>
	IEnumerator AwardPrizeEnd()
	{
		yield return null;
		
		// SSR以上獲得でタイムラインへ投稿.
		if(true == m_isRequiredTimeline)
		{
			m_isRequiredTimeline = false;
			
			string inputText = LanguageStrings.First.GetString("ACTIVITYFEED_CHAO");
			
			Timeline.Instance.CallDialog("DIALOG_FRIEND_MESSAGE_CONFIRM_SHARE_SCORE_BODY", SocialPlatform.TimelineType.GetItem, inputText);
			while (false == Timeline.Instance.IsFinish )
			{
				yield return null;
			}
		}
		
		// 確定SpEgg獲得時にポップアップ表示.
		if(true == m_isRequiredSpEgg)
		{
			// フラグを戻す.
			m_isRequiredSpEgg = false;
			
			// 卵の数.
			int specialEggCount = m_chaoSpinResult.NumRequiredSpEggs;

			int itemId = Constants.MakeId( 22, 0 );

			// ポップアップを表示.
			string text = Belletra.DataMediator.MakeAcquiredMessage( itemId, specialEggCount );
			
			PopupReward popup = PopupBase.Create< PopupReward >( DialogStack.Type.RewardPopup ) as PopupReward;
			popup.SetContent( itemId, text, specialEggCount );
			popup.VisibleBackButton = false;
			
			// 閉じるまで待つ.
			GuiTrigger dialogGuiTrigger = DialogStack.GetDialogTrigger(DialogStack.Type.RewardPopup);
			do
			{
				yield return null;
			} while(false == dialogGuiTrigger.Idling);
		}
		
		//引き渡しもの.
		if( null != m_chaoSpinResult && 0 < m_chaoSpinResult.ThrowInList.Count ){
			
			int listCount = m_chaoSpinResult.ThrowInList.Count;
			
			for(int i = 0; i < listCount; i++){
				
				// アイテム情報取得.
				ServerItemState itemState = m_chaoSpinResult.ThrowInList[i];
				int itemId = itemState.m_itemId;
				int itemNum = itemState.m_num;
				
				// ポップアップを表示.
				string text = Belletra.DataMediator.MakeAcquiredMessage( itemId, itemNum );
				
				PopupReward popup = PopupBase.Create< PopupReward >( DialogStack.Type.RewardPopup ) as PopupReward;
				popup.SetContent( itemId, text, itemNum );
				popup.VisibleBackButton = false;
				
				// 閉じるまで待つ.
				GuiTrigger dialogGuiTrigger = DialogStack.GetDialogTrigger(DialogStack.Type.RewardPopup);
				do
				{
					yield return null;
				} while(false == dialogGuiTrigger.Idling);
			}
		}

		
		if(true == m_awardingPrize)
		{
			m_awardingPrize = false;
			
			m_prizeHighlight.gameObject.SetActiveRecursively(false);
			StartCoroutine(ReplacePrizes());
			
			// ポップアップが閉じたら表示.
			m_guiTrigger.SetActivePanelButtons(true);
		}
	}

	/// <summary>
	/// Spin that wheel!
	/// </summary>
	void Trigger_SpinThatWheel()
	{
		// Spin button handler for the normal options. The type passed may be Special, which
		// SpinThatWheel handles like Normal when it picks the options and the store group.
		SpinThatWheel( ServerInterface.ChaoWheelOptions.SpinType );
	}
	
	/// <summary>
	/// Spin that wheel!
	/// </summary>
	void Trigger_SpinThatWheelRSR()
	{
		SpinThatWheel( ServerInterface.ChaoWheelOptionsRSR.SpinType );
	}
	
	/// <summary>
	/// Valid options start a store purchase; the spin itself starts only when
	/// Event_OnStorePurchaseCompleted reports success for this entry. Invalid options instead show
	/// a message that depends on whether every owned chao inside its enabled period is at max
	/// level.
	/// </summary>
	void SpinThatWheel(ServerConstants.ChaoSpinType chaoSpinType)
	{
		ServerChaoWheelOptions options = ( chaoSpinType == ServerConstants.ChaoSpinType.RSR )? ServerInterface.ChaoWheelOptionsRSR : ServerInterface.ChaoWheelOptions;
		// check input
		bool enable = options.IsValid;
		if( true == enable )
		{
			m_chaoSpinType = chaoSpinType;

			StoreContent.emGroup storeGroup = ( chaoSpinType == ServerConstants.ChaoSpinType.RSR )? StoreContent.emGroup.ChaoWheelRSR : StoreContent.emGroup.ChaoWheel;
			m_pendingPurchase = StoreContent.GetStoreEntry( storeGroup );
			
			// キャンペーンガード.
			m_pendingPurchase.numCost = options.Cost;
			// The store entry's cost is overwritten with the options cost. When that cost is
			// non-zero, a campaign in session for this wheel replaces it with the campaign price,
			// so a free spin is never repriced.
			if( 0 != m_pendingPurchase.numCost ){
				ServerCampaignData campaign = ServerInterface.CampaignState.GetCampaignInSession( ( chaoSpinType == ServerConstants.ChaoSpinType.RSR )? Constants.Campaign.emType.RSRChaoRouletteCost : Constants.Campaign.emType.ChaoRouletteCost );
				if(null != campaign){
					m_pendingPurchase.numCost = campaign.iContent;
				}
			}
			
			// The result arrives later through Event_OnStorePurchaseCompleted; nothing else
			// happens here.
			StorePurchases.RequestPurchase( storeGroup, 0, StorePurchases.LowCurrencyResponse.PurchaseCurrencyAndItem );
			return;
		}
		
		// Starts true, so the all-max message is shown when no chao is counted. Ids of 0 or less
		// and chao outside their enabled dates are skipped, and the first counted chao below max
		// level settles the result as false.
		bool isAllMax = true;
		int stateCount = ServerInterface.PlayerState.GetChaoStateArrayCount();
		for(int i = 0; i < stateCount; ++i)
		{
			ServerChaoState state = ServerInterface.PlayerState.ChaoStateByArrayIndex( i );
			if(0 >= state.Id){
				continue;
			}
			
			// 利用出来ない期間の場合は判断を行わない.
			enable = Belletra.DbManager.Instance.GetDbCtrChao().IsEnableDate( state.Id );
			if( false == enable ){
				continue;
			}
			
			if(state.Status != ServerChaoData.ChaoStatus.MaxLevel){
				isAllMax = false;
				break;
			}
		}
		
		string message = null;
		if(true == isAllMax)
		{
			message = LanguageStrings.First.GetString("CHAO_ALLMAX");
		}
		else
		{
			message = LanguageStrings.First.GetString("CHAO_ALLMAX2");
		}
		
		PopupMessage popup = PopupBase.Create< PopupMessage >( DialogStack.Type.MessagePopup ) as PopupMessage;
		popup.SetMessageContent(message);
	}
	
	/// <summary>
	/// ダイヤログを閉じた時に、IFを処理.
	/// </summary>
	void Event_OnDialogHidden()
	{
		// Clears the rate-info flag that Trigger_RateInfo set, whenever any dialog is hidden.
		if(true == m_isRateInfo)
		{
			m_isRateInfo = false;
		}
	}
	
	/// <summary>
	/// Compares by reference against the entry this screen requested, so other purchases are
	/// ignored. On success the icons are set for the chosen wheel, the spin is committed and
	/// started, and the cost is taken locally from star rings for RSR or from banked rings
	/// otherwise, with RingStorage.FakeEnable set until EndSpin or OnDisable clears it. Whether the
	/// purchase succeeded or not, the pending entry is cleared.
	/// </summary>
	void Event_OnStorePurchaseCompleted(StoreContent.StoreEntry thisEntry, StorePurchases.Result result)
	{
		if(m_pendingPurchase != thisEntry)
		{
			return;
		}
		
		if(StorePurchases.Result.Success == result)
		{
			SetupWheelIcon(m_chaoSpinType);
			
			RequestServerCommitChaoWheelSpin();
			RingStorage.FakeEnable = true;
			
			if(m_chaoSpinType == ServerConstants.ChaoSpinType.RSR)
				RingStorage.TotalStarRings -= m_pendingPurchase.numCost;
			else
				RingStorage.TotalBankedRings -= m_pendingPurchase.numCost;
		}

		m_pendingPurchase = null;
	}

	void RequestServerCommitChaoWheelSpin()
	{
		m_guiTrigger.SetActivePanelButtons( false );
		
		// Wrapping first keeps the current angle below 360, so the target, which is set as an
		// absolute value, is always several turns ahead.
		m_spinAngleDegrees = m_spinAngleDegrees % 360.0f;
		m_targetAngleDegrees = m_numberOfSpins * 360.0f + m_angleTolerance;
		
        // add some random spin
		float otherRandomFactor = (DCTime.GetCurrentTime().Millisecond) / 1000.0f;
		otherRandomFactor = 1.0f - otherRandomFactor * otherRandomFactor;
		if( 30 > DCTime.GetCurrentTime().Second ){
			otherRandomFactor = (-otherRandomFactor);
		}
		m_targetAngleDegrees += otherRandomFactor * 22.0f;
		
		m_buttonObject[((int)m_chaoSpinType)].DeactivateButton();
		
		// Special is committed as Normal; RSR and Normal are sent as they are.
		EventDispatch.GenerateEvent( "ServerCommitChaoWheelSpin", (m_chaoSpinType == ServerConstants.ChaoSpinType.Special)? ServerConstants.ChaoSpinType.Normal : m_chaoSpinType );
		
		// The spin starts before the reply and loops in Update until a commit handler clears this
		// flag.
		m_waitingForCommitResponse = true;
		m_isSpinning = true;
		
		m_spinnerParticles.gameObject.SetActiveRecursively(true);
		ParticlePlayer.Play(m_spinnerParticles);
	}
	
	/// <summary>
	/// Moves the target forward by 45 degrees per slot of the won item. With 4 turns, a 1-degree
	/// tolerance and an offset r, the target becomes 1441 + 45·ItemWon + r, and the wheel stops
	/// within 1 degree of it, which AngleToPrize maps back to ItemWon.
	/// </summary>
	void Event_ServerCommitChaoWheelSpin_Succeeded(ServerPlayerState playerState, ServerChaoWheelOptions chaoWheelOptions, ServerChaoSpinResult resultChaoSpinResult)
	{
		m_waitingForCommitResponse = false;
		m_serverStatusCode = ServerInterface.StatusCode.Ok;
		
		m_chaoSpinResult = resultChaoSpinResult;
		
		if(m_chaoSpinResult != null)
		{
			m_targetAngleDegrees += m_chaoSpinResult.ItemWon * (360.0f / WheelSegments);
		}
	}
	
	void Event_ServerCommitChaoWheelSpin_Failed(ServerInterface.StatusCode statusCode)
	{
		// A refusal the screen answers (such as too few rings) ends the waiting loop. For the
		// others the error watcher sends the request again or resets the game, and the wheel keeps
		// looping until the answer.
		if(!NetBase.IsUnavailableFailed(statusCode))
		{
			m_waitingForCommitResponse = false;
		}
		
		m_serverStatusCode = statusCode;
		// A null result sends AwardPrizeEnd past the item popups instead of showing items from an
		// earlier spin.
		m_chaoSpinResult = null;
	}
	
	/// <summary>
	/// ポップアップを表示.
	/// </summary>
	void Trigger_RateInfo()
	{
		// Shows the special or normal note message depending on the normal options' spin type, and
		// sets m_isRateInfo until the next hidden dialog clears it.
		string text = null;
		if( ServerInterface.ChaoWheelOptions.SpinType == ServerConstants.ChaoSpinType.Special ){
			text = ServerInterface.NoticeMessage.GetMessage( ServerNoticeMessage.CHAO_SPIN_SPECIAL_NOTE_MESSAGE_ID );
		}
		else{
			text = ServerInterface.NoticeMessage.GetMessage( ServerNoticeMessage.CHAO_SPIN_NORMAL_NOTE_MESSAGE_ID );
		}
		
		PopupMessage popup = PopupBase.Create< PopupMessage >( DialogStack.Type.MessagePopup ) as PopupMessage;
		popup.SetContent( text, true, false, false, false, false );
		GuiTrigger dialogGuiTrigger = DialogStack.GetDialogTrigger(DialogStack.Type.MessagePopup);
		
		m_isRateInfo = true;
	}

}
