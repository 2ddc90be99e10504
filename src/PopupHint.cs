/*
 * Shows a hint popup with a message and, optionally, an item icon and count. The SetContent
 * variants push a content entry, and one frame later the newest entry is peeked. If it names an
 * item id above zero, the icon is loaded asynchronously: both callbacks set the message and count,
 * but only success reveals the item block. A dynamic flag routes the message to the system-font
 * setting instead of the UILabel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Belletra;

public class PopupHint : PopupBase {
	private const int ContentPoolSize = 10;

	[SerializeField]
	private UILabel m_messageLabel;

	[SerializeField]
	private Belletra.UISysFontSetting m_messageLabelSys;

	[SerializeField]
	private UITexture m_itemImage;

	[SerializeField]
	private UILabel m_itemNum;

	[SerializeField]
	private GameObject m_itemInfo;

	[SerializeField]
	private UISprite[] m_bgGlow = new UISprite[2];

	class Content
	{
		public bool m_active;
		
		public string m_message;
		
		public bool m_enableOkBtn;
		
		public bool m_enableBackBtn;

		public bool m_dynamic;

		public int m_itemId;

		public int m_num;
	}
	
	private Stack<Content> m_stackedContent = new Stack<Content>(ContentPoolSize);

	private string	m_textureKey = string.Empty;

	protected override void OnEnable()
	{
	}

	protected override void OnDisable()
	{
		if(m_textureKey != string.Empty) {
			DLCManager.Instance.Unload(m_textureKey);
			m_textureKey = string.Empty;
		}
	}

	//! アイテムアイコンセット
	public void SetItemImage(Texture tex)
	{
		bool active = false;
		if (m_itemImage != null) {
			if(tex != null) {
				m_itemImage.mainTexture	= tex;
				active = true;
			}
			else {
				active = false;
			}

			// The glow sprites follow the icon's visibility.
			m_itemImage.active = active;

			for(var i=0; i< m_bgGlow.Length; i++) {
				m_bgGlow[i].enabled = active;
			}
		}
	}

	//! 保有数セット
	public void SetItemNum(int num)
	{
		if(m_itemNum != null) {
			if(num > 0) {
				m_itemNum.text = "x" + num.ToString();
				m_itemNum.active = true;
			}
			else {
				m_itemNum.active = false;
			}
		}
	}

	//! メッセージセット
	public void SetMessage(string text,  bool dynamic)
	{
		// Dynamic text goes to the system-font setting and hides the standard label; non-dynamic
		// text does the reverse.
		if( dynamic ){
			if( m_messageLabelSys != null ){
				if( text != string.Empty ){
					m_messageLabelSys.text = text;
					m_messageLabelSys.active = true;
				}
				else {
					m_messageLabelSys.active = false;
				}
			}

			m_messageLabel.active = false;
		}else{
			if(m_messageLabel != null) {
				if(text != string.Empty) {
					m_messageLabel.text			= text;
					m_messageLabel.active = true;
				}
				else {
					m_messageLabel.active = false;
				}
			}
				
			m_messageLabelSys.active = false;
		}
	}
	
	//! メッセージセット
	public void SetMessage(string text)
	{
		SetMessage( text, false );
	}

	//! メッセージのみ
	public void SetMessageContent(string message)
	{
		// Item id 0 means no icon, and count 0 hides the count.
		SetContent(message, 0, 0);
	}
	
	public void SetMessageContent( string message, bool dynamic )
	{
		SetContent(message, 0, 0, dynamic);
	}
	
	//! メッセージ＋OKCancelボタン
	public void SetAcceptCancelContent(string message)
	{
		// Builds the same entry as SetMessageContent: no icon and count 0.
		SetContent(message, 0, 0);
	}
	
	//! メッセージ＋OKCancelボタン
	public void SetAcceptCancelContent( string message, bool dynamic )
	{
		SetContent(message, 0, 0, dynamic);
	}

	//! アイコン＋メッセージ
	public void SetContent(string message, int itemId, int num)
	{
		SetContent(message, itemId, num, false);
	}

	//! アイコン＋メッセージ
	public void SetContent(string message, int itemId, int num, bool dynamic)
	{
		var content					= new Content();
		content.m_active			= true;
		content.m_message			= message;
		content.m_itemId			= itemId;
		content.m_num				= num;
		content.m_dynamic			= dynamic;
		m_stackedContent.Push(content);
		
		// Applying is deferred one frame; each coroutine peeks the top, so the last push in a
		// frame wins.
		StartCoroutine(StartPendingActivation());
	}

	private IEnumerator StartPendingActivation()
	{
		yield return null;
		
		UpdateContent();
	}

	private void UpdateContent()
	{
		if(gameObject.active == false) {
			return;
		}
		
		if(m_messageLabel == null) {
			return;
		}

		var content		= m_stackedContent.Peek();
		
		UpdateInfoFromId(content);
	}

	private void UpdateInfoFromId(Content content)
	{
		// Hidden first so the item block from an earlier entry stays hidden while the new icon
		// loads.
		m_itemInfo.SetActive(false);

		if(content.m_itemId > 0) {
			DLCManager.Instance.Load(content.m_itemId
			, delegate(AssetBundleResult result)
			{
				Texture tex	= result.Texture;

				SetMessage(content.m_message, content.m_dynamic);
				SetItemImage(tex);
				SetItemNum(content.m_num);
				m_itemInfo.SetActive(true);
			}
			, delegate(AssetBundleResult result)
			{
				// On failure the message and count are set, but the item block stays hidden.
				SetMessage(content.m_message, content.m_dynamic);
				SetItemNum(content.m_num);
			}
			);
		} else {
			// Without an item only the message is set, and the item block stays hidden.
			SetMessage(content.m_message, content.m_dynamic);
		}
	}
	
	protected override void Clear()
	{
		base.Clear();
		
		// A reset also hides the back button.
		VisibleBackButton = false;
}

	protected override void ClearButtonEvent()
	{
		base.ClearButtonEvent();
	}
}
