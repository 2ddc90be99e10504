/*
 * Holds the error dialog's parts, assigned in the inspector: notice and waiting objects, OK, home
 * and reload buttons and the message label. It exposes them as read-only properties. Three
 * settable callbacks receive the button presses, and each private Trigger_ method forwards one
 * press to its callback.
 */
using UnityEngine;

public class ErrorDialogProperties : MonoBehaviour
{
	[SerializeField]
	private GuiTrigger m_guiTrigger = null;
	[SerializeField]
	private GameObject m_noticeObject = null;
	[SerializeField]
	private GameObject m_waitingObject = null;
	[SerializeField]
	private GameObject m_okButton = null;
	[SerializeField]
	private GameObject m_homeButton = null;
	[SerializeField]
	private GameObject m_reloadButton = null;
	[SerializeField]
	private UILabel m_messageLabel = null;

	public GuiTrigger guiTrigger { get { return m_guiTrigger; } }
	public GameObject noticeObject { get { return m_noticeObject; } }
	public GameObject waitingObject { get { return m_waitingObject; } }
	public GameObject okButton { get { return m_okButton; } }
	public GameObject homeButton { get { return m_homeButton; } }
	public GameObject reloadButton { get { return m_reloadButton; } }
	public UILabel messageLabel { get { return m_messageLabel; } }

	/// <summary>
	/// Setting one of these replaces any earlier callback rather than adding to it. A callback left
	/// null turns the matching Trigger_ method into a no-op.
	/// </summary>
	public System.Action okBtnTrigger { get; set; }
	public System.Action homeBtnTrigger { get; set; }
	public System.Action reloadBtnTrigger { get; set; }

	//--------------------------------------------------------------
	// OkBtnを押した
	private void Trigger_OkButton(){
		// The null check is needed because invoking a null delegate throws a
		// NullReferenceException.
		if(null != okBtnTrigger)
		{
			okBtnTrigger();
		}
	}

	//--------------------------------------------------------------
	// HomeBtnを押した
	private void Trigger_HomeButton(){
		if(null != homeBtnTrigger)
		{
			homeBtnTrigger();
		}
	}

	//--------------------------------------------------------------
	// ReloadBtnを押した
	private void Trigger_ReloadButton(){
		if(null != reloadBtnTrigger)
		{
			reloadBtnTrigger();
		}
	}
}
