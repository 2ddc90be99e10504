/*
 * Runs the chao token exchange screen. On enable it registers for the server events, sets the
 * guide text, requests the exchange list and shows a waiting dialog. When the list arrives, it
 * waits for that dialog to close, keeps the list and fills the pre-built slots with
 * ChaoTokenListItem offers. After a successful exchange it redraws the same list so each offer's
 * affordability is checked again. Event handlers are registered only while the window is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuChaoTokenExchangeWindow : MonoBehaviour
{
	[SerializeField] private GuiTrigger m_guiTrigger;
	[SerializeField] private UILabel m_guideText;
	[SerializeField] private UILabel m_nameText;
	/// <summary>
	/// One slot per position; Awake creates an item from m_iconTemplate under each.
	/// </summary>
	[SerializeField] private GameObject[] m_chaoTokenIconPos;
	[SerializeField] private ChaoTokenListItem m_iconTemplate;

	private ChaoTokenListItem m_selectItem;
	private int m_selectId;
	private List< ChaoTokenListItem > m_chaoTokenIcon = new List< ChaoTokenListItem >();
	private List< ServerTokenExchangeData > m_exchangeList;
	private bool m_isActiveButtons = true;

	private static string[] m_interests = new string[]{
		"ServerGetTokenExchangeList_Succeeded",
		"ServerGetTokenExchangeList_Failed",
		"ServerTokenExchange_Succeeded",
		"ServerTokenExchange_Failed",
	};
	
	//////////////////////////////////////////////////////////

	void Awake()
	{
		// Skips creation when the slot list already matches the positions, so items are not added
		// twice.
		if ( m_chaoTokenIcon.Count != m_chaoTokenIconPos.Length )
		{
			for ( int i = 0; i < m_chaoTokenIconPos.Length; i++ )
			{
				GameObject obj = NGUITools.AddChild( m_chaoTokenIconPos[i], m_iconTemplate.gameObject );
				ChaoTokenListItem icon = obj.GetComponent< ChaoTokenListItem >();

				m_chaoTokenIcon.Add( icon );
			}
		}
	}
	// Update is called once per frame
	void Update()
	{
		if ( m_guiTrigger != null )
		{
			// Button activity is applied every frame, but only while the trigger isn't in
			// transition.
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
			string str = LanguageStrings.First.GetString( "GUIDE_TOKEN_EXCHANGE" );
			m_guideText.text = str;
		}

		EventDispatch.GenerateEvent( "ServerGetTokenExchangeList" );
		// The success coroutine hides this dialog once the list arrives.
		DialogContent_ServerInfo.Display( DialogContent_ServerInfo.Type.WaitingForServer );
	}
	//
	void OnDisable()
	{
		foreach ( string str in m_interests )
		{
			EventDispatch.UnregisterInterest( str, this );
		}
	}
	//
	private void SetupDisplay( List<ServerTokenExchangeData> exchangeList )
	{
		int size = exchangeList.Count;
		int setupPass = 0;

		for ( int i = 0; i < size; ++i )
		{
			ServerTokenExchangeData eventData = exchangeList[i];
			ServerItemState state = eventData.m_exchangeItemData;

			if ( state.m_itemId <= 0 )
				continue;

			// Fills slots in order of the offers shown, so skipped entries take no slot. Offers
			// beyond the last slot are not shown.
			if ( setupPass >= m_chaoTokenIconPos.Length )
				break;
			ChaoTokenListItem iconItem = m_chaoTokenIcon[setupPass];
			// Init resets the item and hides all its cost rows before SetCost shows the ones this
			// offer needs.
			iconItem.Init( eventData.m_exchangeItemId, state.m_itemId, state.m_num );

			for ( int max = eventData.m_costItemList.Count, index = 0; index < max; ++index )
			{
				ServerItemState costState = eventData.m_costItemList[index];
				// Each cost passes the full cost count as max, so the item picks the layout for
				// that many costs.
				iconItem.SetCost( index, max, costState.m_itemId, costState.m_num );
			}
			iconItem.gameObject.SetActive( true );
			
			setupPass++;
		}

		// Slots from setupPass onward are hidden. This count equals the number of slots that
		// were filled.
		for ( int i = setupPass; i < m_chaoTokenIconPos.Length; ++i )
		{
			m_chaoTokenIcon[i].gameObject.SetActive( false );
		}

		// Tells listeners the content changed once the slots are refreshed.
		EventDispatch.GenerateEvent( "OnUpdateContent" );
	}

	//
	private void Event_ServerGetTokenExchangeList_Succeeded( List<ServerTokenExchangeData> exchangeList )
	{
		StartCoroutine(
			Coroutine_ServerGetTokenExchangeList_Succeeded( exchangeList ) );
	}

	private IEnumerator Coroutine_ServerGetTokenExchangeList_Succeeded( List<ServerTokenExchangeData> exchangeList )
	{
		var guiTrigger = DialogStack.GetDialogTrigger( DialogStack.Type.ServerInfo );
		do
		{
			// Each frame, the waiting dialog is hidden once its trigger is out of transition. The
			// loop ends when that trigger reports idle, and only then is the display built.
			if ( guiTrigger.Transition == false )
			{ // サーバー通信待機終了
				DialogStack.HideDialog();
			}
			yield return null;
		}
		while ( null != guiTrigger && guiTrigger.Idling == false );

		// Stored so a later exchange success can redraw without another request.
		m_exchangeList = exchangeList;
		SetupDisplay( exchangeList );
	}

	private void Event_ServerGetTokenExchangeList_Failed( ServerInterface.StatusCode statusCode )
	{
	}
	
	//
	private void Event_ServerTokenExchange_Succeeded( ServerPlayerState playerState )
	{
		// The offers are drawn again against the tokens the player holds now.
		if ( m_exchangeList != null )
		{
			SetupDisplay( m_exchangeList );
		}
	}

	private void Event_ServerTokenExchange_Failed( ServerInterface.StatusCode statusCode )
	{
	}
}
