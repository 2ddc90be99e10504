using UnityEngine; // GameObject.
using System;
using System.IO;
using System.Text;

using Belletra;

/// <summary>
/// Settings panel; each switch is seeded from the current audio or dialogue value before its
/// callback can fire.
/// </summary>
public class MenuSettingWindow : MonoBehaviour {	

	private enum Button {
		Record,
		Help,
		Purchase,
		Notice,
		Num,
	}
	/// <summary>
	/// Indexed by the Button enum, so the array length must be Button.Num and the order must match
	/// the enum.
	/// </summary>
	[SerializeField] private UILabel[]	m_ButtonName = new UILabel[(int)Button.Num];
	[SerializeField] private UILabel	m_guideText;
	[SerializeField] private UILabel	m_nameText;
	[SerializeField] private MenuSettingInfo m_buttonBgm;
	[SerializeField] private MenuSettingInfo m_buttonSe;
	[SerializeField] private MenuSettingInfo m_buttonTalk;
	
	
	public void Init()
	{
		// SE.
		{
			bool flag = Audio.SFXEnabled;
			m_buttonSe.Init(Trigger_ToggleSEVolume, flag);
		}

		// BGM.
		{
			bool flag = Audio.MusicEnabled; 
			m_buttonBgm.Init(Trigger_ToggleBGMVolume, flag);
		}

		// 会話スキップ.
		{
			// SettingParam.Instance is only set in SettingParam.Start, so this reads null if that
			// Start has not run yet.
			bool flag = SettingParam.Instance.talkFlag;
			m_buttonTalk.Init(Trigger_ToggleTalkFlag, flag);
		}

		// フッターボタン.
		SetButtonName(Button.Record,	"OPTIONS_RECORD");
		SetButtonName(Button.Help,		"OPTIONS_HELP");
		SetButtonName(Button.Purchase,	"OPTIONS_PURCHASE");
		SetButtonName(Button.Notice,	"OPTIONS_NEWS");
	}

	private void SetButtonName(Button type, string textId)
	{
		if (m_ButtonName != null)
		{
			int idx		= (int)type;
			string text	= LanguageStrings.First.GetString(textId);
			SetText(m_ButtonName[idx], text);
		}
	}
	
	private void SetText(UILabel label, string text) {
		if(label != null) {
			// An empty localized string hides the label instead of showing a blank button.
			if(text != string.Empty) {
				label.text			= text;
				label.gameObject.active	= true;
			} else {
				label.gameObject.active = false;
			}
		}
	}
	
	void Start () {
		Init();
	}

    void OnEnable()
    {
    }

	void OnDisable()
	{
	}

	void Update()
	{
	}
	
	private void Trigger_ToggleSEVolume(bool ticked)
	{
		Audio.SFXEnabled = ticked;
	}

	private void Trigger_ToggleBGMVolume(bool ticked)
	{
		Audio.MusicEnabled = ticked;
	}
	
	private void Trigger_ToggleTalkFlag(bool ticked)
	{
		SettingParam.Instance.talkFlag = ticked;
	}	
	
	private void Trigger_RecordButton() {
		PopupRecord popup = PopupBase.Create<PopupRecord>(DialogStack.Type.RecordPopup);
		popup.SetContent();
		popup.TriggerOkButton = () => {
		};
	}

	private void Trigger_PurchaseButton() {
        PopupPurchase popup = PopupBase.Create<PopupPurchase>(DialogStack.Type.PurchasePopup);
		popup.SetContent();
		popup.TriggerOkButton = () => {
		};
	}

	private void Trigger_HelpButton() {
		SocialPlatform.ShowHelp();
	}

	private void Trigger_NoticeButton() {
		SocialPlatform.ShowNotice();
	}
}



public class SettingParam : MonoBehaviour
{
	private static SettingParam s_instance = null;
	public static SettingParam Instance
	{
		get {
			return s_instance;
		}
	}

	/// <summary>
	/// Stays false until common data is loaded; a save without a stored value falls back to true on
	/// load.
	/// </summary>
	private bool	m_talkFlag = false;
	public bool		talkFlag {
		get {
			return m_talkFlag;
		}
		set {
			m_talkFlag = value;
		}
	}
	
	void Start()
    {
        s_instance = this;

        // シグナル.
		EventDispatch.RegisterInterest("OnCommonDataLoaded",		this);
		EventDispatch.RegisterInterest("OnCommonDataSaveRequest",	this);
	}

	/// <summary>
	/// Called through EventDispatch by event name, so the method name must match the registered
	/// signal.
	/// </summary>
	void Event_OnCommonDataSaveRequest()
	{
		PropertyStore.StoreCommon<bool>("SettingTalk", m_talkFlag);
	}

	void Event_OnCommonDataLoaded(ActiveProperties activeProperties)
	{
		if(activeProperties.DoesPropertyExist("SettingTalk"))
		{
			m_talkFlag = activeProperties.GetBool("SettingTalk");
		}
        else
        {
            // No saved value means dialogue skipping defaults to on.
            m_talkFlag = true;
        }
	}
}

/// <summary>
/// One on/off switch; it keeps its own copy of the flag and reports each change through the
/// callback.
/// </summary>
public class MenuSettingInfo : MonoBehaviour {

	public delegate void SwitchEvent(bool flag);
	
	[SerializeField] private UILabel		m_buttonText;
	[SerializeField] private UISprite		m_buttonImage;
	
	private SwitchEvent	m_switchEvent;
	private bool			m_switchFlag;
	
	public void Init(SwitchEvent switchEvent, bool isOn)
	{
		m_switchEvent = switchEvent;
		m_switchFlag = isOn;
		SetSwitch(m_switchFlag);
	}
	
	private void SetSwitch(bool isOn)
	{
		// Both the text and the sprite must be assigned, or the switch shows nothing.
		if(m_buttonImage != null && m_buttonText != null) {
			if(isOn == true) {
				string text = LanguageStrings.First.GetString("OPTIONS_ON");
				m_buttonText.text = text;
                m_buttonImage.spriteName = "bt_setting_on_00";
			} else {
				string text = LanguageStrings.First.GetString("OPTIONS_OFF");
				m_buttonText.text = text;
				m_buttonImage.spriteName = "bt_m_blue_00";
			}
		}
	}

	private void Trigger_TouchAction()
	{
		// XOR with true flips the flag, e.g. true becomes false.
		m_switchFlag = m_switchFlag ^ true;
		SetSwitch(m_switchFlag);
		
		if(m_switchEvent != null) {
			m_switchEvent(m_switchFlag);
		}
	}
}
