/*
 * Shows a message popup with a chosen set of OK, Back, Close, Home and Reload buttons. The preset
 * methods call SetContent with fixed flags; for example, SetAlertContent shows only Home.
 * SetContent pushes an entry that is applied one frame later from the top of the stack, and only
 * when every label and button reference is assigned. Home and Reload close the dialog, run their
 * callback, and then drop all callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PopupMessage : PopupBase {
	private const int ContentPoolSize = 10;

	[SerializeField]
	private UILabel 	m_messageLabel;

	[SerializeField]
	private Belletra.UISysFontSetting m_messageLabelSys;
	
	[SerializeField]
	private GameObject	m_okButton;
	
	[SerializeField]
	private GameObject	m_backButton;
	
	[SerializeField]
	private GameObject	m_closeButton;
	
	[SerializeField]
	private GameObject	m_homeButton;

	[SerializeField]
	private GameObject	m_reloadButton;

	private TriggerEvent m_triggerHomeButton;

	private TriggerEvent m_triggerReloadButton ;

	public TriggerEvent TriggerHomeButton { set { m_triggerHomeButton = value; } }

	public TriggerEvent TriggerReloadButton { set { m_triggerReloadButton = value; } }

	class Content
	{
		public bool m_active;
		
		public string m_message;
		
		public bool m_enableOkBtn;
		
		public bool m_enableBackBtn;
		
		public bool m_enableCloseBtn;
		
		public bool m_enableHomeBtn;

		public bool m_enableReloadBtn;

		public bool m_dynamic;
	}
	
	private Content[] m_contentPool;

	private Stack<Content> m_stackedContent = new Stack<Content>(ContentPoolSize);

	//! メッセージセット
	public void SetMessage(string text,  bool dynamic)
	{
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
			
			if( m_messageLabelSys != null ){
				m_messageLabelSys.active = false;
			}
		}
	}
	
	//! メッセージセット
	public void SetMessage(string text)
	{
		SetMessage( text, false );
	}
	
	//! OKボタンＯＮＯＦＦ
	public void EnableOkButton(bool enable)
	{
		if(m_okButton != null) {
			m_okButton.SetActive(enable);
		}
	}
	
	//! BackButtonボタンＯＮＯＦＦ
	public void EnableBackButton(bool enable)
	{
		if(m_backButton != null) {
			m_backButton.SetActive(enable);
		}
	}
	
	//! CloseボタンＯＮＯＦＦ
	public void EnableCloseButton(bool enable)
	{
		if(m_closeButton != null) {
			m_closeButton.SetActive(enable);
		}
	}
	
	//! HomeボタンボタンＯＮＯＦＦ
	public void EnableHomeButton(bool enable)
	{
		if(m_homeButton != null) {
			m_homeButton.SetActive(enable);
		}
	}

	//! ReloadボタンボタンＯＮＯＦＦ
	public void EnableReloadButton(bool enable)
	{
		if(m_reloadButton != null) {
			m_reloadButton.SetActive(enable);
		}
	}

	//! アラート用(OKのみ)
	public void SetAlertContent(string message)
	{
		// Flags in order are OK, Back, Close, Home, Reload, so only Home is shown.
		SetContent(message, false, false, false, true, false);
	}

	public void SetReloadableAlertContent(string message)
	{
		// Only Reload is shown.
		SetContent (message, false, false, false, false, true);
	}
	
	//! メッセージのみ
	public void SetMessageContent(string message)
	{
		// OK and Close are shown, without Back.
		SetContent(message, true, false, true, false, false);
	}
	
	public void SetMessageContent( string message, bool dynamic )
	{
		SetContent(message, true, false, true, false, false, dynamic);
	}
	
	//! メッセージ＋OKCancelボタン
	public void SetAcceptCancelContent(string message)
	{
		// OK, Back and Close are shown together.
		SetContent(message, true, true, true, false, false);
	}
	
	//! メッセージ＋OKCancelボタン
	public void SetAcceptCancelContent( string message, bool dynamic )
	{
		SetContent(message, true, true, true, false, false, dynamic);
	}

	public void SetContent(string message,  bool enableOkBtn, bool enableBackBtn, bool enableCloseBtn, bool enableHomeBtn, bool enableReloadBtn)
	{
		SetContent(message, enableOkBtn, enableBackBtn, enableCloseBtn, enableHomeBtn, enableReloadBtn, false);
	}

	public void SetContent(string message, bool enableOkBtn, bool enableBackBtn, bool enableCloseBtn, bool enableHomeBtn, bool enableReloadBtn, bool dynamic)
	{
		var content					= new Content();
		content.m_active			= true;
		content.m_message			= message;
		content.m_dynamic			= dynamic;
		content.m_enableOkBtn		= enableOkBtn;
		content.m_enableBackBtn		= enableBackBtn;
		content.m_enableCloseBtn		= enableCloseBtn;
		content.m_enableHomeBtn		= enableHomeBtn;
		content.m_enableReloadBtn = enableReloadBtn;

		m_stackedContent.Push(content);
		
		StartCoroutine(StartPendingActivation());
	}
	
	/// <summary>
	/// Returns the first pool entry whose m_active is false and builds the pool of ContentPoolSize
	/// entries on first use. Returns null when every entry is active.
	/// </summary>
	private Content GetFreeContent()
	{
		if(m_contentPool == null) {
			InitialiseContentPool();
		}

		for(int i = 0; i < m_contentPool.Length; ++i) {
			if(m_contentPool[i].m_active == false) {
				return m_contentPool[i];
			}
		}
			
		return null;
	}
	
	private void InitialiseContentPool()
	{
		m_contentPool = new Content[ContentPoolSize];
		
		for(int i = 0; i < m_contentPool.Length; ++i) {
			m_contentPool[i]				= new Content();
		}
	}
	
	private IEnumerator StartPendingActivation()
	{
		yield return null;
		
		UpdateContent();
	}

	private void UpdateContent()
	{
		// Any unassigned reference aborts the update, so nothing is applied rather than a partial
		// dialog.
		if(gameObject.active == false) {
			return;
		}

		if(m_messageLabel == null) {
			return;
		}
		else if(m_okButton == null) {
			return;
		}
		else if(m_backButton == null) {
			return;
		}
		else if(m_closeButton == null) {
			return;
		}
		else if(m_homeButton == null) {
			return;
		}
		else if( m_reloadButton == null ){
			return;
		}

		// The entry is peeked, not popped, so the latest push is the one applied.
		var content		= m_stackedContent.Peek();
		
		UpdateInfoFromId(content);
	}

	private void UpdateInfoFromId(Content content)
	{
		SetMessage(content.m_message, content.m_dynamic);
		EnableOkButton(content.m_enableOkBtn);
		EnableBackButton(content.m_enableBackBtn);
		EnableCloseButton(content.m_enableCloseBtn);
		EnableHomeButton(content.m_enableHomeBtn);
		EnableReloadButton(content.m_enableReloadBtn);
	}

	//! [Home]ボタン挙動
	private void Trigger_HomeButton()
	{
		// The dialog closes before the callback runs. Clearing the callbacks afterwards means they
		// must be set again before the next show.
		CloseDialog();
		
		if(m_triggerHomeButton != null)
			m_triggerHomeButton();

		ClearButtonEvent();
	}
	
	//! [Reload]ボタン挙動
	private void Trigger_ReloadButton()
	{
		CloseDialog();
		
		if(m_triggerReloadButton != null)
			m_triggerReloadButton();
		
		ClearButtonEvent();
	}

	protected override void ClearButtonEvent()
	{
		base.ClearButtonEvent();
		
		// Drops the Home and Reload callbacks after the base class clears its own.
		TriggerHomeButton = null;
		TriggerReloadButton = null;
	}
}
