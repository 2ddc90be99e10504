/*
 * Runs a confirm-and-share flow as a scene singleton. CallDialog shows a confirmation popup, and
 * OK registers a timeline post with SocialPlatform. When the popup closes, the flow either waits
 * for the success or failure event and shows a result popup, or finishes at once. Bits accumulate
 * in m_state, and IsFinish becomes true only after the last popup closes. Event interests are held
 * from CallDialog until Finish.
 */
using UnityEngine;
using System.Collections;

public class Timeline : MonoBehaviour
{
	private static Timeline s_instance = null;
	
	/// <summary>
	/// Flags rather than a single state: Start, Success or Faild, and Finish are added with BitOn
	/// during one flow, and CallDialog resets to Init.
	/// </summary>
	[System.Flags]
	private enum State
	{
		Init			= 0,
		Start			= 1 << 0,
		Success			= 1 << 1,
		Faild			= 1 << 2,
		Finish			= 1 << 3,
	}
	
	private State m_state;
	private SocialPlatform.TimelineType m_timelineType;
	private string m_timelineParam;
	
	public static Timeline Instance
	{
		get { return s_instance; }
	}
	
	private void Start ()
	{
		// Instance stays null until Start has run.
		s_instance = this;
	}
	
	private void RegisterInterest ()
	{
		EventDispatch.RegisterInterest("TimelineSuccess", this);
		EventDispatch.RegisterInterest("TimelineFailed", this);
	}
	
	private void UnregisterInterest ()
	{
		EventDispatch.UnregisterInterest("TimelineSuccess", this);
		EventDispatch.UnregisterInterest("TimelineFailed", this);
	}
	
	public void CallDialog (string label, SocialPlatform.TimelineType timelineType, string timelineParam)
	{
		RegisterInterest();
		
		string message = LanguageStrings.First.GetString(label);
		PopupMessage dialog = PopupBase.Create<PopupMessage>(DialogStack.Type.MessagePopup);
		dialog.SetMessageContent(message);
		dialog.PreTriggerOkButton = Trigger_OkButton;
		dialog.TriggerOnHidden = Trigger_OnHidden;
		
		m_timelineType = timelineType;
		m_timelineParam = timelineParam;
		m_state = State.Init;
	}
	
	private void Finish ()
	{
		m_state = (State)Utils.BitOn((int)m_state, (int)State.Finish);
		UnregisterInterest();
	}
	
	public bool IsFinish
	{
		get
		{
			return Utils.IsBitOn((int)m_state, (int)State.Finish);
		}
	}
	
	public bool IsSuccess
	{
		get
		{
			return Utils.IsBitOn((int)m_state, (int)State.Success);
		}
	}
	
	private bool Trigger_OkButton ()
	{
		// Guests are sent to upgrade, and Start is left unset, so closing the popup finishes
		// without posting.
		if (SocialPlatform.IsGuest)
		{
			SocialPlatform.LoginUpgradeGuest(true);
			return false;
		}
		
		SocialPlatform.RegisterTimeline(m_timelineType, m_timelineParam);
		m_state = (State)Utils.BitOn((int)m_state, (int)State.Start);
		
		return true;
	}
	
	private void Trigger_OnHidden ()
	{
		if (Utils.IsBitOn((int)m_state, (int)State.Start))
		{
			StartCoroutine(WaitTimeline());
		}
		else
		{
			Finish();
		}
	}
	
	private void Event_TimelineSuccess ()
	{
		m_state = (State)Utils.BitOn((int)m_state, (int)State.Success);
	}
	
	private void Event_TimelineFailed ()
	{
		m_state = (State)Utils.BitOn((int)m_state, (int)State.Faild);
	}
	
	private IEnumerator WaitTimeline ()
	{
		yield return null;
		
		// Checks each frame until either result event arrives; a failure shows the network error
		// message.
		while (!Utils.IsBitOn((int)m_state, (int)State.Success) && !Utils.IsBitOn((int)m_state, (int)State.Faild))
		{
			yield return null;
		}
		
		string message = null;
		if (Utils.IsBitOn((int)m_state, (int)State.Success))
		{
			message = LanguageStrings.First.GetString("DIALOG_SUCCESS_TIMELINE_BODY");
		}
		else
		{
			message = LanguageStrings.First.GetString("ERROR_NETWORK");
		}
		
		PopupMessage dialog = PopupBase.Create<PopupMessage>(DialogStack.Type.MessagePopup);
		dialog.SetMessageContent(message);
		dialog.TriggerOnHidden = Trigger_OnHiddenFinish;
	}
	
	private void Trigger_OnHiddenFinish ()
	{
		Finish();
	}
}
