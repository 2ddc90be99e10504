/*
 * Shows one token-exchange offer: the item to receive with its amount, up to three rows of
 * required tokens, and a sale badge. Awake gathers the three serialized row lists into one array
 * indexed by cost count, so Init and SetCost must run after Awake. The window calls Init to reset
 * the item and start loading its texture, then calls SetCost once per cost. Each shown cost is
 * checked against the player's stock, and the whole item is greyed and blocked if any cost is
 * short. Tapping it builds a confirmation popup whose OK raises a ServerTokenExchange event with
 * the offer's exchange id.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChaoTokenListItem : MonoBehaviour
{
	[SerializeField] private UILabel m_nameLabel;
	[SerializeField] private UILabel m_itemNumLabel;
	[SerializeField] private UITexture m_itemImageTexture;
	[SerializeField] private List<RequiredChaoTokenInfo> m_requiredTokenList_1;
	[SerializeField] private List<RequiredChaoTokenInfo> m_requiredTokenList_2;
	[SerializeField] private List<RequiredChaoTokenInfo> m_requiredTokenList_3;
	[SerializeField] private GameObject m_buttonObject;
	[SerializeField] private MenuBadge m_saleBadge;

	/// <summary>
	/// Index n holds the row layout used for offers with n+1 costs.
	/// </summary>
	private List<RequiredChaoTokenInfo>[] m_requiredTokenList = null;
	private int m_exchangeId = 0;
	private int m_itemId = 0;
	private int m_itemNum = 0;
	private bool m_isEnabled = false;

	public void Init( int exchangeItemId, int itemId, int itemNum )
	{
		// The button stays hidden until the item's texture loads.
		m_buttonObject.SetActive( false );
		SetBadges( false );

		m_exchangeId = exchangeItemId;
		m_itemId = itemId;
		m_itemNum = itemNum;
		// Starts true and is only ANDed by CheckCost, so once any single cost is short it stays
		// false until the next Init.
		m_isEnabled = true;
		if ( m_itemId > 0 )
		{
			Belletra.DLCManager.Instance.Load( m_itemId,
				delegate( Belletra.AssetBundleResult result ) // success callback
				{
					string itemName = Belletra.DataMediator.GetNameById( m_itemId );
					Texture itemTexture = result.Texture;

					SetName( itemName );
					SetItemImage( itemTexture );
					SetItemNum( m_itemNum );
					m_buttonObject.SetActive( true );
				},
				delegate( Belletra.AssetBundleResult result ) // failure callback
				{
				} );
		}

		// 選択できるアイテムのセットにおいて、必要なものだけ表示し、必要のないものは非表示にする.
		for ( int count = m_requiredTokenList.Length, listIndex = 0; listIndex < count; ++listIndex )
		{
			// Every row of every layout is hidden here; SetCost then shows only the rows the
			// current offer uses.
			List<RequiredChaoTokenInfo> info = m_requiredTokenList[listIndex];

			for ( int index = 0; index < info.Count; ++index )
			{
				RequiredChaoTokenInfo cost = info[index];
				if ( cost == null )
					continue;

				cost.gameObject.SetActive( false );
			}
		}
	}

	public void SetName( string name )
	{
		if ( m_nameLabel != null )
		{
			if ( name != string.Empty )
			{
				m_nameLabel.text = name;
				m_nameLabel.active = true;
			}
			else
			{
				m_nameLabel.active = false;
			}
		}
	}

	public void SetItemImage( Texture tex )
	{
		if ( m_itemImageTexture != null )
		{
			if ( tex != null )
			{
				m_itemImageTexture.mainTexture = tex;
				m_itemImageTexture.active = true;
			}
			else
			{
				m_itemImageTexture.active = false;
			}
		}
	}

	public void SetItemNum( int num )
	{
		if ( num > 0 )
		{
			SetItemNum( num.ToString() );
		}
		else
		{
			SetItemNum( string.Empty );
		}
	}
	
	public void SetItemNum( string num )
	{
		if ( m_itemNumLabel != null )
		{
			if ( num != string.Empty )
			{
				m_itemNumLabel.text = "x" + num;
				m_itemNumLabel.active = true;
			}
			else
			{
				m_itemNumLabel.active = false;
			}
		}
	}

	public void SetCost( int index, int max, int id, int cost )
	{
		// max is the offer's cost count and picks the layout; for example, index 1 of 2 costs uses
		// row 1 of m_requiredTokenList[1]. More than three costs, or an index at or past the
		// count, does nothing.
		if ( max > m_requiredTokenList.Length )
			return;
		
		if ( index >= max )
			return;
		
		List<RequiredChaoTokenInfo> info = m_requiredTokenList[max - 1];
		RequiredChaoTokenInfo target = info[index];
		
		if ( target == null )
			return;
		// A non-positive id hides the row and skips the stock check.
		if ( id > 0 )
		{
			target.Init( id, cost );
			target.gameObject.SetActive( true );
			CheckCost( id, cost );
		}
		else
		{
			target.gameObject.SetActive( false );
		}
	}

	public void SetBadges( bool visible )
	{
		if ( null != m_saleBadge )
		{
			if ( visible )
			{
				m_saleBadge.enabled = true;
			}
			else
			{
				m_saleBadge.enabled = false;
			}
		}
	}

	private void Awake()
	{
		m_requiredTokenList = new List<RequiredChaoTokenInfo>[3];
		m_requiredTokenList[0] = m_requiredTokenList_1;
		m_requiredTokenList[1] = m_requiredTokenList_2;
		m_requiredTokenList[2] = m_requiredTokenList_3;
	}
	private void CheckCost( int id, int cost )
	{
		int num = ServerInterface.PlayerState.GetNumItemById( id );

		// Example: costs of 5 and 3 against holdings of 6 and 2 leave m_isEnabled true after the
		// first call and false after the second.
		m_isEnabled &= ( num >= cost );

		Color color = m_isEnabled ? Color.white : Color.grey;

		// Tints every widget under the item, labels and images alike: white when affordable and
		// grey otherwise.
		UIWidget[] widgets = gameObject.GetComponentsInChildren<UIWidget>();
		if ( widgets != null )
		{
			for ( int i = 0; i < widgets.Length; ++i )
			{
				widgets[i].color = color;
			}
		}
		GuiButtonBlocker blocker = gameObject.GetComponentInChildren<GuiButtonBlocker>();
		if ( blocker != null )
		{
			// Blocks the button while any cost is unmet.
			blocker.Blocked = !m_isEnabled;
		}
	}

	//----------------------------
	// Trigger
	//----------------------------
	private void Trigger_SelectButton()
	{
		if ( m_itemId > 0 )
		{
			// Each listed token adds its name, "x" and cost followed by ", ", so the text ends
			// with a trailing separator.
			string messageStr = string.Empty;
			// Lists the rows of the offer's own layout, the ones SetCost showed; hidden rows may still
			// hold an earlier offer's Id and Cost.
			for ( int size = m_requiredTokenList.Length, i = 0; i < size; ++i )
			{
				List<RequiredChaoTokenInfo> list = m_requiredTokenList[i];

				for ( int index = 0; index < list.Count; ++index )
				{
					RequiredChaoTokenInfo info = list[index];

					if ( info != null && info.enabled && info.Id > 0 )
					{
						string tokenStr = Belletra.DataMediator.GetNameById( info.Id );
						tokenStr += "x" + info.Cost;

						messageStr += tokenStr + ", ";
					}
				}
			}

			string itemStr = Belletra.DataMediator.GetNameById( m_itemId );
			itemStr += "x" + m_itemNum;

			string str = LanguageStrings.First.GetString( "CONFIRM_TOKEN_EXCHANGE" );
			// The localized template receives the token list as its first argument and the reward
			// text as its second.
			str = string.Format( str, messageStr, itemStr );

			PopupReward popup = PopupBase.Create< PopupReward >( DialogStack.Type.RewardPopup );
			popup.SetContent( m_itemId, str );
			popup.VisibleBackButton = true;
			// The exchange is requested only when the player confirms; the window redraws on the
			// success event.
			popup.TriggerOkButton = delegate
			{
				EventDispatch.GenerateEvent( "ServerTokenExchange", m_exchangeId );
			};
		}
	}
}
