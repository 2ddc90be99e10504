/*
 * Base component for a popup dialog. Static Create opens a dialog through DialogStack, finds the
 * PopupBase subclass under the returned GuiTrigger, resets it and binds the trigger. Callers then
 * set button visibility and pass optional check and follow-up delegates through write-only
 * properties. On a press, a check may veto; otherwise the dialog is hidden, the follow-up runs and
 * all button delegates are dropped, so one setup serves one press. Start gathers GuiButtonBlocker
 * children so SetButtonBlock can lock the buttons, and a one-shot hidden callback reacts to the
 * dialog being hidden.
 */
using UnityEngine;

using System;

public class PopupBase : MonoBehaviour
{
	[SerializeField] GameObject m_OkButton;
	[SerializeField] GameObject m_CloseButton;
	[SerializeField] GameObject m_BackButton;

	//---- ボタン押下前にチェックさせたい場合のイベント
	public delegate bool TriggerPreEvent();
	private TriggerPreEvent m_preTriggerOkButton = null;
	private TriggerPreEvent m_preTriggerCloseButton = null;
	private TriggerPreEvent m_preTriggerBackButton = null;

	//---- ボタン押下後のイベント通知
	public delegate void TriggerEvent();
	private TriggerEvent m_triggerOkButton = null;
	private TriggerEvent m_triggerCloseButton = null;
	private TriggerEvent m_triggerBackButton = null;
	private	TriggerEvent	m_triggerOnHidden = null;

	//---- 管理用
	protected GuiTrigger m_guiTrigger = null;
	protected bool m_blockFlag = false;
	protected GuiButtonBlocker[] m_blockList;

	//===================================================================================

	public bool VisibleOkButton	{ set { if (m_OkButton) { m_OkButton.SetActive(value); } } }
	public bool VisibleCloseButton	{ set { if (m_CloseButton) {m_CloseButton.SetActive(value);} } }
	public bool VisibleBackButton	{ set { if (m_BackButton) { m_BackButton.SetActive(value); } } }
	public TriggerPreEvent PreTriggerOkButton		{ set { m_preTriggerOkButton = value; } }
	public TriggerPreEvent PreTriggerCloseButton	{ set { m_preTriggerCloseButton = value; } }
	public TriggerPreEvent PreTriggerBackButton		{ set { m_preTriggerBackButton = value; } }
	public TriggerEvent TriggerOkButton		{ set { m_triggerOkButton = value; } }
	public TriggerEvent TriggerCloseButton	{ set { m_triggerCloseButton = value; } }
	public TriggerEvent TriggerBackButton	{ set { m_triggerBackButton = value; } }
	public TriggerEvent TriggerOnHidden		{ set { m_triggerOnHidden = value; } }

	public GuiTrigger GuiTrigger { get { return m_guiTrigger; } private set { m_guiTrigger = value; } }

	//===================================================================================

	public static T Create<T>(DialogStack.Type type) where T : PopupBase
	{
		GuiTrigger guiTrigger = DialogStack.ShowDialog( type );
		return Create<T>( guiTrigger );
	}
	public static T Create<T>(DialogStack.Type type, bool backGround) where T : PopupBase
	{
		GuiTrigger guiTrigger = DialogStack.ShowDialog( type, backGround );
		return Create<T>( guiTrigger );
	}
	/// <summary>
	/// Clear must run before GuiTrigger is assigned, because Clear nulls m_guiTrigger. The search
	/// runs under the trigger's object, so the dialog shown must hold a T among its children.
	/// </summary>
	private static T Create<T>(GuiTrigger guiTrigger) where T : PopupBase
	{
		T component = Utils.GetComponentInChildren<T>( guiTrigger.gameObject );
		component.Clear();

		component.GuiTrigger = guiTrigger;

		return component;
	}

	//===================================================================================

	protected virtual void Start()
	{
		// The null check leaves a list that was already filled untouched. The true argument also
		// collects blockers on inactive children.
		if( m_blockList == null ) {
			m_blockList = gameObject.GetComponentsInChildren<GuiButtonBlocker>( true );
		}
		
		EventDispatch.RegisterInterest( "OnDialogHidden", this );
	}
	protected virtual void Update()
	{
	}
	protected virtual void OnEnable()
	{
	}
	protected virtual void OnDisable()
	{
	}

	//-----------------------------------------------------------------------------------

	protected virtual void Trigger_OkButton()
	{
		// A missing check counts as approval. The dialog is hidden before the follow-up runs, and
		// delegates are cleared after it, so a delegate set from inside the follow-up is wiped as
		// well.
		if( m_preTriggerOkButton == null || m_preTriggerOkButton.Invoke() ) {
			CloseDialog();
			if( m_triggerOkButton != null ) {
				m_triggerOkButton.Invoke();
			}
			ClearButtonEvent();
		}
	}
	protected virtual void Trigger_CloseButton()
	{
		if( m_preTriggerCloseButton == null || m_preTriggerCloseButton.Invoke() ) {
			CloseDialog();
			if( m_triggerCloseButton != null ) {
				m_triggerCloseButton.Invoke();
			}
			ClearButtonEvent();
		}
	}
	protected virtual void Trigger_BackButton()
	{
		if( m_preTriggerBackButton == null || m_preTriggerBackButton.Invoke() ) {
			CloseDialog();
			if( m_triggerBackButton != null ) {
				m_triggerBackButton.Invoke();
			}
			ClearButtonEvent();
		}
	}

	protected void Event_OnDialogHidden()
	{
		if( m_triggerOnHidden != null ) {
			m_triggerOnHidden.Invoke();
			// Nulled after running, so each assigned hidden callback fires at most once.
			m_triggerOnHidden = null;
		}
	}
	protected virtual void Clear()
	{
		// Chained assignment re-shows all three buttons, each only if its object is assigned.
		VisibleBackButton = VisibleCloseButton = VisibleOkButton = true;
		ClearButtonEvent();
		TriggerOnHidden = null;
		m_guiTrigger = null;
	}
	//-----------------------------------------------------------------------------------
	protected virtual void ClearButtonEvent()
	{
		// Clears all six button delegates but not the hidden callback, which survives a button
		// press.
		TriggerBackButton = TriggerCloseButton = TriggerOkButton = null;
		PreTriggerBackButton = PreTriggerCloseButton = PreTriggerOkButton = null;
	}

	protected void CloseDialog()
	{
		DialogStack.HideDialog();
	}

	public void SetButtonBlock( bool blocked )
	{
		m_blockFlag = blocked;
		// Called before Start has filled m_blockList, this only stores the flag and changes no
		// blocker.
		if( m_blockList != null ) {
			for( int i = 0; i < m_blockList.Length; ++i ) {
				m_blockList[i].Blocked = m_blockFlag;
			}
		}
	}
}
