/*
 * Shows unread notices one at a time. Start collects the notices not yet checked, and SetupInfo
 * rebuilds the list with a single entry, cloned from the template, for the first of them.
 * Trigger_OkButton saves that notice as checked along with the don't-show-again choice, then
 * either reopens this page for the next notice or returns to the landing page. Notice images are
 * loaded by ImageId through DLCManager; their keys are kept in m_dlcTexture and unloaded on
 * disable. ResetPosition stacks entries top to bottom inside the scroll panel's clip area.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuNoticeWindow : MonoBehaviour
{
	private struct NoticeItemEntry
	{
		public Belletra.NetNoticeItem m_noticeItem;
		public GameObject m_gameObject;
	}

	[SerializeField] private UIPanel m_scrollArea;
	[SerializeField] private GameObject m_listContainer;
	[SerializeField] private GameObject m_okButton;
	[SerializeField] private UICheckbox m_checkBox;
	[SerializeField] private UILabel m_guideText;
	[SerializeField] private UIDragPanelContents m_entryTemplate;
	[SerializeField] private Texture2D m_defaultImage;

	static string[] s_texturePath =
	{
		"belletra/Menu/info_banner_s_00",
		"belletra/Menu/info_banner_m_00",
		"belletra/Menu/info_banner_l_00",
	};

	List<Belletra.NetNoticeItem> m_itemList;
	List<NoticeItemEntry> m_entries;
	List<string> m_dlcTexture;
	UIDraggablePanel m_draggablePanel;
	UIGrid m_displayGrid;
	/// <summary>
	/// Flips on each tween-finished trigger, so the list is rebuilt only on every second call.
	/// </summary>
	bool m_tweenFinished = false;

	void Start()
	{
		m_entries = new List<NoticeItemEntry>();
		m_dlcTexture = new List<string>();

		m_itemList = new List<Belletra.NetNoticeItem>();
		int count = ServerInterface.NoticeInfo.GetInfoCount();
		for ( int i = 0; i < count; i++ )
		{
			Belletra.NetNoticeItem item = ServerInterface.NoticeInfo.GetInfo( i );
			// Notices already saved as checked are left out, so m_itemList holds only the unread
			// ones, in server order.
			if ( !ServerInterface.NoticeInfo.IsChecked( item ) )
			{
				m_itemList.Add( item );
			}
		}
		SetupInfo();

		if ( m_guideText != null )
		{
			string text = LanguageStrings.First.GetString("NEWS_DONTSHOW");
			m_guideText.text = text;
		}
	}

	void OnEnable()
	{
		// Caches the grid and draggable panel that SetupInfo uses; Unity runs OnEnable before
		// Start, so they are set before the first rebuild.
		if ( m_displayGrid == null )
		{
			m_displayGrid = Utils.FindBehaviourInTree< UIGrid >( this, m_displayGrid );
		}

		if ( m_draggablePanel == null )
		{
			m_draggablePanel = Utils.FindBehaviourInTree< UIDraggablePanel >( this, m_draggablePanel );
		}

		EventDispatch.RegisterInterest( "OnListTransitionFinished", this );
		EventDispatch.RegisterInterest( "OnDialogHidden", this );
	}

	void OnDisable()
	{
		Clear();

		EventDispatch.UnregisterInterest( "OnListTransitionFinished", this );
		EventDispatch.UnregisterInterest( "OnDialogHidden", this );
	}

	private void Trigger_ActivateCheckbox()
	{
	}

	void Update()
	{
	}

	private void Trigger_OkButton()
	{
		bool dontShowAgain = false;
		if ( m_checkBox != null )
		{
			dontShowAgain = m_checkBox.isChecked;
		}

		// The notice on screen is always m_itemList[0], which SetupInfo displays.
		Belletra.NetNoticeItem item = m_itemList[ 0 ];
		ServerInterface.NoticeInfo.SaveChecked( item, dontShowAgain );
		m_itemList.Remove( item );
		if ( m_itemList.Count > 0 )
		{
			GameObject pageRoot = this.gameObject.transform.parent.gameObject;
			GuiTrigger pageTrigger = pageRoot.GetComponent< GuiTrigger >();

			bool replaceCurrent = false;
			// Moves to this window's own parent page without replacing the current one, so the
			// next unread notice is shown the same way.
			MenuStack.MoveToPage( pageTrigger, replaceCurrent );
		}
		else
		{
			MenuStack.MoveToLandingPage();
		}
	}

	private void Trigger_TweenFinished()
	{
		// First call sets the flag to true; the second rebuilds and sets it back to false.
		if ( m_tweenFinished )
		{
			SetupInfo();
		}
		m_tweenFinished ^= true;
	}

	void Event_OnListTransitionFinished()
	{
	}

	void Event_OnDialogHidden()
	{
	}

	private void Clear()
	{
		if ( m_dlcTexture != null )
		{
			for ( int i = 0; i < m_dlcTexture.Count; i++ )
			{
				Belletra.DLCManager.Instance.Unload( m_dlcTexture[ i ] );
			}
			m_dlcTexture.Clear();
		}
	}

	/// <summary>
	/// Destroys the existing entry objects, then adds at most one entry, for the first unread
	/// notice; an item with Id 7 is named "Item 007".
	/// </summary>
	private void SetupInfo()
	{
		//	全部消して書き直し
		for ( int i = 0; i < m_entries.Count; i++ )
		{
			NoticeItemEntry entry = m_entries[ i ];
			GameObject.Destroy( entry.m_gameObject );
			m_entries.Remove( entry );
		}

		if ( m_itemList.Count > 0 )
		{
			Belletra.NetNoticeItem item = m_itemList[ 0 ];
			GameObject container = NGUITools.AddChild( m_listContainer, m_entryTemplate.gameObject );
			container.name = string.Format( "{0} {1:D3}", "Item", item.Id );
			SetEntryContent( container, item );
			NoticeItemEntry entry = new NoticeItemEntry();
			entry.m_gameObject = container;
			entry.m_noticeItem = item;
			m_entries.Add( entry );
			ResetPosition();
		}

		// After the rebuild the grid, the draggable panel and, through the event, the scroll area
		// are all repositioned.
		m_displayGrid.sorted = false;
		m_displayGrid.Reposition();
		m_draggablePanel.ResetPosition();
		//	移動エリアを更新
		EventDispatch.GenerateEvent( "OnPanelResetPosition" );
	}

	private void SetEntryContent( GameObject entry, Belletra.NetNoticeItem item )
	{
		entry.SetActive(true);
		NoticeListItemProperties itemProps = entry.GetComponent< NoticeListItemProperties >();

		// With an image, the text and layout are applied only in the load's success callback, once
		// the texture has arrived; that callback also records the key so Clear can unload it.
		if ( item.ImageId > 0 )
		{
			string key = string.Empty;
			key = Belletra.DLCManager.Instance.Load( item.ImageId,
										( Belletra.AssetBundleResult result ) =>
										{
											Texture texture = result.Texture;
											itemProps.SetImage( texture );
											itemProps.SetText( item.Message );		//	一言メッセージ
											ResetPosition();

											m_dlcTexture.Add( key );
										},
										( Belletra.AssetBundleResult result ) =>
										{
										} );
		}
		else
		{
			itemProps.SetText( item.Message );
			ResetPosition();
		}
	}
	//	スクロール領域内に座標が収まるようにリストエントリを再配置
	public void ResetPosition()
	{
		int entryPositionY = 0;
		for ( int i = 0, c = m_entries.Count; i < c; ++i )
		{
			//	スクロールエリア内に配置するように座標
			GameObject child = m_entries[ i ].m_gameObject;
			NoticeListItemProperties itemProps = child.GetComponent< NoticeListItemProperties >();
			Vector3 size = itemProps.Size;

			Vector3 position = new Vector3( ( size.x / 2.0f ), -( entryPositionY + (size.y / 2.0f) ), 0.0f );
			//	Scroll枠の外枠から内枠までの距離
			Vector2 clipOffset = new Vector2( m_scrollArea.clipRange.x, m_scrollArea.clipRange.y );
			//	Panelの大きさ
			Vector2 clipSize = new Vector2( m_scrollArea.clipRange.z, m_scrollArea.clipRange.w );
			//	画面中央から左右方向へずらす
			position.x += ( -( clipSize.x / 2.0f ) + clipOffset.x );
			position.y += ( ( clipSize.y / 2.0f ) + clipOffset.y );

			itemProps.SetPosition( position );
			itemProps.SetCollider( size );

			//	次のエントリーを配置する座標はこのエントリーの高さ分ずらす
			entryPositionY += (int)size.y;
		}

		UIDraggablePanel draggablePanel = NGUITools.FindInParents<UIDraggablePanel>( this.gameObject );
		if ( draggablePanel != null )
		{
			draggablePanel.UpdateScrollbars( true );
		}
	}
}
