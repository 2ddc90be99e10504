/*
 * Runs the chao list menu: a paged grid of nine ChaoListItem slots showing the player's owned chao
 * that are currently on sale. It also shows a ring-bonus gauge, a page counter, and badges for
 * free roulette eggs and unread messages. On enable it registers for server events and requests
 * chao power-up data behind a waiting dialog; when the data arrives it waits for the dialog to
 * close, draws the page and may start a tutorial. Next and Back change the page and redraw, and an
 * equip success redraws too. Items report taps through Select, which keeps one selected item and
 * its chao id so the highlight survives redraws.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuChaoWindow : MonoBehaviour
{
	private const int CHAO_SLOT_NUM = 9;
	[SerializeField] private GuiTrigger m_guiTrigger;
	[SerializeField] private UILabel m_guideText;
	[SerializeField] private UILabel m_nameText;
	[SerializeField] private UILabel m_pageText;
	[SerializeField] private UILabel m_getRingText;
	[SerializeField] private UISprite m_getRingGauge;
	[SerializeField] private ChaoListItem[] m_chaoIcon = new ChaoListItem[CHAO_SLOT_NUM];
	[SerializeField] private MenuBadge m_chaoRouletteFreeToken;
	[SerializeField] private MenuBadge m_unreadMessagte;

	private ChaoListItem m_selectItem;
	private int m_selectId;
	private int m_pageNum;
	/// <summary>
	/// Full width of the gauge, taken from its authored x scale the first time Start runs.
	/// </summary>
	private float m_getRingGaugeLength;
	/// <summary>
	/// Cleared while a tutorial is pending; Update pushes this value to the panel buttons.
	/// </summary>
	private bool m_isActiveButtons = true;

	private static string[] m_interests = new string[]{
		"ServerEquipChao_Succeeded",
		"ServerEquipChao_Failed",
		"ServerGetChaoPowerUpData_Succeeded",
		"ServerGetChaoPowerUpData_Failed",
	};
	
//////////////////////////////////////////////////////////

	// Use this for initialization
	void Start()
	{
		if ( m_getRingGauge != null )
		{
			if ( m_getRingGaugeLength <= 0.0f )
			{
				m_getRingGaugeLength = m_getRingGauge.transform.localScale.x;
			}
			m_getRingGauge.gameObject.SetActive( false );
		}
	}

	// Update is called once per frame
	void Update()
	{
		if ( m_guiTrigger != null )
		{
			if ( !m_guiTrigger.Transition )	// ボタン解除はトランジションしていない時
			{
				m_guiTrigger.SetActivePanelButtons( m_isActiveButtons );
			}
		}
	}
	//
	void OnEnable()
	{
		foreach ( string str in m_interests )
		{
			EventDispatch.RegisterInterest( str, this );
		}

		if ( m_guideText != null )
		{
			string str = string.Empty;
			bool isChaoCampaign = ServerInterface.CampaignState.InSession( Belletra.Constants.Campaign.emType.ChaoRouletteCost );
			if ( isChaoCampaign )
			{
				str = LanguageStrings.First.GetString( "UNDER_CHAO_CAMPAIGN" );
			}
			else
			{
				str = LanguageStrings.First.GetString( "TUTORIAL_MENU08" );
			}
			m_guideText.text = str;
		}

		EventDispatch.GenerateEvent( "ServerGetChaoPowerUpData" );
		DialogContent_ServerInfo.Display( DialogContent_ServerInfo.Type.WaitingForServer );
	}

	// チュートリアル表示
	private IEnumerator StartTutorial( Belletra.Constants.Tutorial.emId id, System.Action action, float seconds )
	{
		if ( MenuTutorialSystem.Instance.IsDone(id) == false )
		{// チュートリアルが終わっていなければ行う処理を移譲
			// Buttons are disabled during the delay so the player can't act before the tutorial
			// opens.
			m_isActiveButtons = false;
			yield return new WaitForSeconds( seconds );
			MenuTutorialSystem.Instance.StartTutorial(id, action);
			m_isActiveButtons = true;
		}
	}
	//
	void OnDisable()
	{
		foreach ( string str in m_interests )
		{
			EventDispatch.UnregisterInterest( str, this );
		}

		// Clears the selection so the next opening starts with nothing highlighted.
		Select( null, 0 );
	}
	//
	public void Select( ChaoListItem item, int id )
	{
		// Removes the frame from the previous item before moving it; passing null only clears the
		// selection.
		if ( m_selectItem != null )
		{
			m_selectItem.SetSelect( false );
		}
		
		m_selectItem = item;
		m_selectId = id;

		if ( m_selectItem != null )
		{
			m_selectItem.SetSelect( true );
		}
	}

	private void Trigger_OkButton()
	{
		// OKボタンは各スロットで行われる. 
	}

	private void Trigger_NextButton()
	{
		// SetPage wraps the page, so Next from the last page returns to the first.
		m_pageNum++;
		SetupDisplay();
	}

	private void Trigger_BackButton()
	{
		m_pageNum--;
		SetupDisplay();
	}

	//
	private void SetupDisplay()	// OnUpdateContent
	{
		// Clamping happens first so the slot offset below uses a valid page.
		SetPage( m_pageNum );
		
		int size = ServerInterface.PlayerState.GetChaoStateArrayCount();
		// Position, among eligible chao, of the first one this page shows; for example, page 1
		// starts at 9.
		int uiSlotIdx = m_pageNum * CHAO_SLOT_NUM;
		int setupPass = 0;
		int count = 0;
		
		for ( int i = 0; i < size; ++i )
		{
			ServerChaoState chaoState = ServerInterface.PlayerState.ChaoStateByArrayIndex( i );

			if ( chaoState.Id <= 0 )
				continue;

			// ＤＢの販売情報とユーザー所持カオ情報を照合してリスト作成.
			bool isEnable = Belletra.DbManager.Instance.GetDbCtrChao().IsEnableDate( chaoState.Id );

			if ( isEnable == false ) // 販売外はリストから除外.
				continue;

			// setupPass counts eligible chao, and a chao fills a slot only when it is the next one
			// this page needs. Example on page 1: chao 0 to 8 are skipped, chao 9 to 17 go to
			// slots 0 to 8, and then the loop stops.
			if ( setupPass == ( uiSlotIdx + count ) )
			{
				m_chaoIcon[ count ].Init( this, chaoState );

				// Re-applies the stored selection when the selected chao appears on this page.
				if ( m_selectId == chaoState.Id )
				{
					Select( m_chaoIcon[ count ], chaoState.Id );
				}
				m_chaoIcon[ count ].gameObject.SetActive( true );
				count++;
				
				if ( count >= CHAO_SLOT_NUM )
					break;
			}
			setupPass++;
		}
		
		// Slots after the last filled one are hidden, including all nine when the page has none.
		for ( int i = count; i < CHAO_SLOT_NUM; ++i )
		{
			m_chaoIcon[i].gameObject.SetActive( false );
		}
		
		float ring = ( ServerInterface.PlayerState.GetChaoRingBonus() * 100.0f );

		if ( m_getRingText != null )
		{
			string str = LanguageStrings.First.GetString( "ABILITY_800010" );
			str = string.Format( str, ServerInterface.PlayerState.GetChaoRingBonusPercentText() );
			m_getRingText.text = str;
		}
		
		if ( m_getRingGauge != null )
		{
			// The gauge is full at a 60% bonus. For example, a bonus of 0.3 gives 30, scale 0.5,
			// and half the full width. The scale is not capped.
			float scale = ( ring / 60.0f );	// 60%が最大のリングゲイン.
			Vector3 localScale = m_getRingGauge.transform.localScale;
			localScale.x = ( scale * m_getRingGaugeLength );
			m_getRingGauge.transform.localScale = localScale;
			m_getRingGauge.gameObject.SetActive( true );
		}

		SetBadges();
	}
	
	private void SetPage( int num )
	{
		m_pageNum = num;
		
		// 販売しているデータ数を取得.
		int enableCount = Belletra.DataMediator.GetChaoEnableDateCount();
		// Example: 19 chao on sale give (19 - 1) / 9 = 2, shown as "1/3"; a count of 0 or 1 gives
		// page 0.
		int lastPage = ( enableCount - 1 <= 0 ) ? 0 : ( enableCount - 1 ) / CHAO_SLOT_NUM;	// 合計ページ数算出.
		
		// Out-of-range pages wrap: past the last goes to the first, and below zero goes to the
		// last.
		if ( m_pageNum > lastPage )
		{
			m_pageNum = 0;
		}
		if ( m_pageNum < 0 )
		{
			m_pageNum = lastPage;
		}
		
		if ( m_pageText != null )
		{
			m_pageText.text = ( m_pageNum + 1 ) + "/" + ( lastPage + 1 );	// 表示用のページ数は配列ページ数+1.
		}
	}

	private void SetBadges()
	{
		if ( m_chaoRouletteFreeToken != null )
		{
			int numSpecialEgg = 10;
			// Integer division by 10; for example, 25 special eggs show a badge of 2, and fewer
			// than 10 hide it.
			int eggsRemaining = ServerInterface.ChaoWheelOptions.NumSpecialEggs / numSpecialEgg;

			if ( eggsRemaining > 0 )
			{
				m_chaoRouletteFreeToken.SetText( eggsRemaining.ToString() );
				m_chaoRouletteFreeToken.enabled = true;
			}
			else
			{
				m_chaoRouletteFreeToken.enabled = false;
			}
		}

		if ( null != m_unreadMessagte )
		{
			int numUnreadMessages = ServerInterface.PlayerState.m_numUnreadMessages;
			if ( 0 < numUnreadMessages )
			{
				m_unreadMessagte.SetText( numUnreadMessages.ToString() );
				m_unreadMessagte.enabled = true;
			}
			else
			{
				m_unreadMessagte.enabled = false;
			}
		}
	}

	private void Event_ServerEquipChao_Succeeded( ServerPlayerState playerState )
	{
		// Redraws from the player state so the items' marks match the new equipment.
		SetupDisplay();
	}

	private void Event_ServerEquipChao_Failed( ServerInterface.StatusCode statusCode )
	{
	}
	
	//
	private void Event_ServerGetChaoPowerUpData_Succeeded( List<ServerChaoPowerUpState> powerUpState )
	{
		StartCoroutine( Coroutine_ServerGetChaoPowerUpData_Succeeded( powerUpState ) );
	}

	private IEnumerator Coroutine_ServerGetChaoPowerUpData_Succeeded( List<ServerChaoPowerUpState> powerUpState )
	{
		var guiTrigger = DialogStack.GetDialogTrigger( DialogStack.Type.ServerInfo );
		do
		{
			if ( guiTrigger.Transition == false )
			{ // サーバー通信待機終了
				DialogStack.HideDialog();
			}
			yield return null;
		}
		while ( null != guiTrigger && guiTrigger.Idling == false );

		// The page is built only after the waiting dialog has closed; tutorial _18 is then offered
		// after a one-second delay.
		SetupDisplay();
		
		// チュートリアル
		StartCoroutine( StartTutorial(Belletra.Constants.Tutorial.emId._18, null, 1.0f) );
	}

	private void Event_ServerGetChaoPowerUpData_Failed( ServerInterface.StatusCode statusCode )
	{
	}
}
