/*
 * Displays one chao's details in a popup: portrait, rarity marks, name, level, ability texts,
 * state icons, and a power-up tab with token costs and a power-up button. Callers fill it through
 * the SetContentBy methods, which push a Content onto a stack; one frame later UpdateContent peeks
 * the top entry into m_topEntryContent, which the tab switches, button handlers and server and
 * store callbacks all read afterwards. The leader and sub buttons close the dialog and raise a
 * ServerEquipChao event, while the power-up button first runs a store purchase and then raises
 * ServerChaoPowerUp. Both requests set m_waitingFlag and start WaitingForServer, and the reply
 * handlers registered in Start clear the flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Belletra;

public class PopupChao : PopupBase
{
    /// <summary>
    /// Only sizes the default ability label array; a serialized array set in the inspector replaces
    /// it, so the loops read m_abilityLabel.Length instead.
    /// </summary>
    private const int ABILITY_NUM = 4;

    /// <summary>
    /// Initial capacity of the content stack only; the stack still grows past it when more entries
    /// are pushed.
    /// </summary>
    private const int ContentPoolSize = 10;

	/// <summary>
	/// Sizes the default power-up label and time icon arrays, which UpdatePowerUpInfoFromState
	/// fills side by side.
	/// </summary>
	private const int ABILITY_PWUP_NUM = 2;

    /// <summary>
    /// Picks the button layout in SetButtonType: the first three show the center button with
    /// different sprites, and LeaderOrSub shows the left and right buttons instead.
    /// </summary>
    public enum emOkButtonType
    {
        Ok,
        Equip,
        Remove,
        LeaderOrSub,
    }

    /// <summary>
    /// Indexes m_stateObject; SetStateIcon switches at most one of New, Lvup and LvMax on, and Num
    /// is the array length.
    /// </summary>
    public enum emState
    {
        None,
        New,
        Lvup,
        LvMax,
        Num,
    }

    /// <summary>
    /// Indexes m_buttonObject, so the enum order must match the inspector order; Num sizes the
    /// array and bounds the loop in Clear.
    /// </summary>
    public enum emButtonPos
    {
        Close = 0,
        Center,
        Left,
        Right,
        PowerUp,
        Tab_MainSkill,
        Tab_PowerUp,
        Num,
    }

    /// <summary>
    /// Indexes m_tabObject; the tab triggers show only the matching entry.
    /// </summary>
    public enum emTab
    {
        MainSkill = 0,
        PowerUp,
        Num,
    }

    // attribute
    [SerializeField] GameObject m_chaoInfo;
    [SerializeField] UILabel m_nameLabel  = null;
    [SerializeField] UILabel m_levelLabel = null;
    [SerializeField] UILabel[] m_abilityLabel = new UILabel[ABILITY_NUM];
    [SerializeField] UILabel m_inviteLabel = null;
    [SerializeField] UILabel m_textLabel = null;
    [SerializeField] UITexture m_imageChao = null;
    /// <summary>
    /// SetRarity turns on only the element whose index equals the rarity value.
    /// </summary>
    [SerializeField] GameObject[] m_imageRarity  = new GameObject[3];
    [SerializeField] UISprite m_centerButtonSprite = null;
    [SerializeField] UISprite m_okButtonSprite = null;
    [SerializeField] UISprite m_leaderButtonSprite = null;
    [SerializeField] UISprite m_subButtonSprite = null;
    [SerializeField] GameObject[] m_tabObject = new GameObject[(int)emTab.Num];
    [SerializeField] GameObject[] m_buttonObject = new GameObject[(int)emButtonPos.Num];
    [SerializeField] GameObject[] m_stateObject = new GameObject[(int)emState.Num];
    /// <summary>
    /// PlayAnimation turns on every effect whose index is at or below the rarity, so higher
    /// rarities show more layers.
    /// </summary>
    [SerializeField] GameObject[] m_effectObject = new GameObject[3];
    [SerializeField] ChaoPowerRank m_powerRank = null;
    /// <summary>
    /// Seconds WaitingForServer waits before it decides a reply is late and shows the waiting
    /// dialog.
    /// </summary>
    [SerializeField] float m_wait = 1.0f;

    /// <summary>
    /// Set true when an equip or power-up request goes out and false by its success or failure
    /// handler; WaitingForServer polls it.
    /// </summary>
    bool m_waitingFlag = false;

    /// <summary>
    /// The clip and the three callbacks are set from outside through the write-only properties and
    /// dropped again by ClearButtonEvent.
    /// </summary>
    AudioClip m_audioClipObject = null;
    TriggerEvent m_triggerLeaderButton = null;
    TriggerEvent m_triggerSubButton = null;

    Content[] m_contentPool;
    /// <summary>
    /// Each SetContent call pushes here; UpdateContent only peeks, so the most recently pushed
    /// entry is the one shown.
    /// </summary>
    Stack<Content> m_stackedContent = new Stack<Content>(ContentPoolSize);
    /// <summary>
    /// The entry currently on screen; tab switches, leader and sub buttons and the power-up flow
    /// take the chao id and state from it, so it is null until the first UpdateContent runs.
    /// </summary>
    Content m_topEntryContent;

    /// <summary>
    /// Filled in the order of the chao's cost tokens, one slot per token.
    /// </summary>
    [SerializeField] RequiredChaoTokenInfo[] m_requiredTokenInfo = null;
    [SerializeField] OwnChaoTokenInfo m_ownTokenInfo = null;
    [SerializeField] ChaoPowerUpButton m_powerUpButton = null;

    [SerializeField] UISprite[] m_abilityTimeIconSprite = new UISprite[ABILITY_PWUP_NUM];
    [SerializeField] UILabel[]  m_abilityPowerUpLabel  = new UILabel[ABILITY_PWUP_NUM];

    /// <summary>
    /// Index 0 is an empty placeholder because the day loop starts at 1, so entry i pairs with the
    /// day value i passed to IsDisplayChaoPowerUpForDayById.
    /// </summary>
    string[] s_timeIconWeek = new string[]{
        string.Empty, "icon_week_00", "icon_week_01", "icon_week_02", "icon_week_03", "icon_week_04","icon_week_05", "icon_week_06",
    };
    /// <summary>
    /// Checked after the day icons, so a matching time entry replaces any day icon found first.
    /// </summary>
    string[] s_timeIconTime = new string[]{
        "icon_time_00", "icon_time_01", "icon_time_02", "icon_time_03",
    };

    TriggerEvent m_triggerPowerUpButton = null;
    

    // accessor
    public AudioClip AudioClipObject
    {
        // Write-only; UpdateMainSkillInfoFromContent plays this clip only for entries marked as
        // obtained.
        set { m_audioClipObject = value; }
    }
    public TriggerEvent TriggerLeaderButton
    {
        set { m_triggerLeaderButton = value; }
    }
    public TriggerEvent TriggerSubButton
    {
        set { m_triggerSubButton = value; }
    }
    public TriggerEvent TriggerPowerUpButton
    {
        set { m_triggerPowerUpButton = value; }
    }

    // mutator/accessor
    protected override void Start()
    {
        // Registers for the equip and power-up replies handled by the Event_ methods below; the
        // store completion is registered at the lowest priority.
        base.Start();
        EventDispatch.RegisterInterest("ServerEquipChao_Succeeded", this);
        EventDispatch.RegisterInterest("ServerEquipChao_Failed", this);
        EventDispatch.RegisterInterest("ServerChaoPowerUp_Succeeded", this);
        EventDispatch.RegisterInterest("ServerChaoPowerUp_Failed", this);
        EventDispatch.RegisterInterest("OnStorePurchaseCompleted", this, EventDispatch.Priority.Lowest);
    }

    // technical
    void Event_EquipChao(int id, ServerChaoState.ChaoDealing dealing)
    {
        // Sends the request first, then arms the flag and the timeout coroutine that waits on it.
        EventDispatch.GenerateEvent("ServerEquipChao", id, dealing);
        m_waitingFlag = true;
        StartCoroutine(WaitingForServer(m_wait));
    }
    void Event_ServerEquipChao_Succeeded(ServerPlayerState state)
    {
        m_waitingFlag = false;
    }
    void Event_ServerEquipChao_Failed(ServerInterface.StatusCode statusCode)
    {
        m_waitingFlag = false;
    }
    /// <summary>
    /// With m_wait at 1, a reply within one second clears the flag and the coroutine ends silently;
    /// otherwise it shows the waiting dialog, waits for the chao popup trigger to go idle, then
    /// waits until a reply clears the flag, and finally closes the dialog.
    /// </summary>
    IEnumerator WaitingForServer(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        GuiTrigger guiTrigger = DialogStack.GetDialogTrigger(DialogStack.Type.ChaoPopup);
        if(m_waitingFlag)
        {
            DialogContent_ServerInfo.Display(DialogContent_ServerInfo.Type.WaitingForServer);
            do { yield return null; } while (!guiTrigger.Idling);
            do { yield return null; } while (m_waitingFlag);
            CloseDialog();
        }
    }
    
    /// <summary>
    /// Effects are switched off before the base close so they do not stay visible on the next
    /// opening.
    /// </summary>
    protected override void Trigger_CloseButton()
    {
        HideAnimation();
        base.Trigger_CloseButton();
    }
    /// <summary>
    /// Deactivates every tab panel and then activates only the main skill one, so exactly one panel
    /// is visible, then rebuilds that panel from the displayed entry.
    /// </summary>
    void Trigger_MainSkillTab()
    {
        for (int i = 0; i < m_tabObject.Length; i++)
        {
            if (m_tabObject[i] != null)
            {
                m_tabObject[i].SetActive(false);
            }
        }
        if (m_tabObject[(int)emTab.MainSkill] != null)
        {
            m_tabObject[(int)emTab.MainSkill].SetActive(true);
        }
        UpdateMainSkillInfoFromContent(m_topEntryContent);
    }
    /// <summary>
    /// Same exclusive switch as the main skill tab, but rebuilds the power-up panel from the
    /// displayed entry.
    /// </summary>
    void Trigger_PowerUpTab()
    {
        for (int i = 0; i < m_tabObject.Length; i++)
        {
            if (m_tabObject[i] != null)
            {
                m_tabObject[i].SetActive(false);
            }
        }
        if (m_tabObject[(int)emTab.PowerUp] != null)
        {
            m_tabObject[(int)emTab.PowerUp].SetActive(true);
        }
        UpdatePowerUpInfoFromContent(m_topEntryContent);
    }

    // event
    void Trigger_LeaderButton()
    {
        // The dialog closes before the request. If this chao is already the leader it sends None
        // instead of Leader, the same case in which the leader button shows the sprite
        // SetButtonType uses for Remove; callbacks are cleared afterwards so they fire once.
        CloseDialog();
        int id = m_topEntryContent.m_state.Id;
        ServerChaoState.ChaoDealing chaoDealing;
        int ownChaoLeaderId = DataMediator.GetOwnChaoLeaderId();
        if (id != ownChaoLeaderId)
        {
            chaoDealing = ServerChaoState.ChaoDealing.Leader;
        }
        else
        {
            chaoDealing = ServerChaoState.ChaoDealing.None;
        }
        Event_EquipChao(id, chaoDealing);
        if (m_triggerLeaderButton!=null)
        {
            m_triggerLeaderButton();
        }
        ClearButtonEvent();
    }

    /// <summary>
    /// Mirrors the leader button with the sub id: an already-equipped sub sends None, anything else
    /// sends Sub.
    /// </summary>
    void Trigger_SubButton()
    {
        CloseDialog();
        int id = m_topEntryContent.m_state.Id;
        ServerChaoState.ChaoDealing chaoDealing;
        int ownChaoSubId = DataMediator.GetOwnChaoSubId();
        if (id != ownChaoSubId)
        {
            chaoDealing = ServerChaoState.ChaoDealing.Sub;
        }
        else
        {
            chaoDealing = ServerChaoState.ChaoDealing.None;
        }
        Event_EquipChao(id, chaoDealing);
        if (m_triggerSubButton!=null)
        {
            m_triggerSubButton();
        }
        ClearButtonEvent();
    }

    // access
    //---- setter -------------------------
    public void SetChaoImage(Texture tex)
    {
        SetChaoImage(tex, Color.white);
    }
    
    /// <summary>
    /// A null texture hides the image instead of showing an empty one; the tint is black for chaos
    /// that are not owned.
    /// </summary>
    public void SetChaoImage(Texture tex, Color color)
    {        
        if (m_imageChao != null)
        {
            if (tex != null)
            {
                m_imageChao.mainTexture = tex;
                m_imageChao.color = color;
                m_imageChao.active = true;
            }
            else
            {
                m_imageChao.active = false;
            }
        }
    }

    /// <summary>
    /// For example rarity 1 shows only element 1; a rarity outside the array's range hides all of
    /// them.
    /// </summary>
    public void SetRarity(int rarity)
    {
        for (int i = 0; i < m_imageRarity.Length; i++)
        {
            if (m_imageRarity[i] != null)
            {
                if (i == rarity)
                {
                    m_imageRarity[i].SetActive(true);
                }
                else
                {
                    m_imageRarity[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// An empty name hides the label and leaves its old text in place.
    /// </summary>
    public void SetName(string name)
    {
        if (m_nameLabel != null)
        {
            if (name != string.Empty)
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

    /// <summary>
    /// Zero or negative levels hide the label; for example 5 becomes "Lv.5".
    /// </summary>
    public void SetLevel(int level)
    {
        if (level > 0)
        {
            SetLevel(level.ToString());
        }
        else
        {
            SetLevel(string.Empty);
        }
    }

    /// <summary>
    /// Prefixes "Lv.", so "Max" shows as "Lv.Max"; an empty string hides the label.
    /// </summary>
    public void SetLevel(string level)
    {
        if (m_levelLabel != null)
        {
            if (level != string.Empty)
            {
                m_levelLabel.text = "Lv." + level;
                m_levelLabel.active = true;
            }
            else
            {
                m_levelLabel.active = false;
            }
        }
    }

    /// <summary>
    /// Indexes at or past the label count are ignored, so extra abilities are dropped without
    /// error.
    /// </summary>
    public void SetAbility(int index, string text)
    {
        if (m_abilityLabel != null && m_abilityLabel.Length > index)
        {
            if (m_abilityLabel[index] != null)
            {
                m_abilityLabel[index].text = text;
            }
        }
    }

    /// <summary>
    /// Empty text hides the label, as in SetName.
    /// </summary>
    public void SetInviteText(string text)
    {
        if (m_inviteLabel != null)
        {
            if (text != string.Empty)
            {
                m_inviteLabel.text = text;
                m_inviteLabel.active = true;
            }
            else
            {
                m_inviteLabel.active = false;
            }
        }
    }

    /// <summary>
    /// Used only in text mode; the chao data path passes an empty string to hide it.
    /// </summary>
    public void SetText(string text)
    {
        if (m_textLabel != null)
        {
            if (text != string.Empty)
            {
                m_textLabel.text = text;
                m_textLabel.active = true;
            }
            else
            {
                m_textLabel.active = false;
            }
        }
    }

    /// <summary>
    /// Nothing changes if either the ok or the center sprite is missing. Ok shows the ok sprite,
    /// Equip and Remove show the center sprite with different names, and LeaderOrSub only swaps
    /// which buttons are active and leaves both sprites alone.
    /// </summary>
    public void SetButtonType(emOkButtonType type)
    {
        if (m_centerButtonSprite != null && m_okButtonSprite != null)
        {
            switch (type)
            {
                case emOkButtonType.Ok:
                    {
                        SetButtonActive(emButtonPos.Center, true);
                        SetButtonActive(emButtonPos.Left, false);
                        SetButtonActive(emButtonPos.Right, false);

                        m_okButtonSprite.enabled = true;
                        m_centerButtonSprite.enabled = false;
                    }
                    break;
                case emOkButtonType.Equip:
                    {
                        SetButtonActive(emButtonPos.Center, true);
                        SetButtonActive(emButtonPos.Left, false);
                        SetButtonActive(emButtonPos.Right, false);

                        m_okButtonSprite.enabled = false;
                        m_centerButtonSprite.enabled = true;
                        m_centerButtonSprite.spriteName = "bt_font_equip_00";
                    }
                    break;
                case emOkButtonType.Remove:
                    {
                        SetButtonActive(emButtonPos.Center, true);
                        SetButtonActive(emButtonPos.Left, false);
                        SetButtonActive(emButtonPos.Right, false);

                        m_okButtonSprite.enabled = false;
                        m_centerButtonSprite.enabled = true;
                        m_centerButtonSprite.spriteName = "bt_font_equip_01";
                    }
                    break;
                case emOkButtonType.LeaderOrSub:
                    {
                        SetButtonActive(emButtonPos.Center, false);
                        SetButtonActive(emButtonPos.Left, true);
                        SetButtonActive(emButtonPos.Right, true);
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// Missing button slots are skipped, so a layout may leave some positions empty.
    /// </summary>
    public void SetButtonActive(emButtonPos pos, bool active)
    {
        if (m_buttonObject[(int)pos] != null)
        {
            m_buttonObject[(int)pos].SetActive(active);
        }
    }

    /// <summary>
    /// None turns all three icons off, and each other state turns on only its own icon; Num matches
    /// no case and changes nothing.
    /// </summary>
    public void SetStateIcon(emState state)
    {
        if (m_stateObject != null)
        {
            switch (state)
            {
                case emState.None:
                    SetStateIconActive(emState.New, false);
                    SetStateIconActive(emState.Lvup, false);
                    SetStateIconActive(emState.LvMax, false);
                    break;
                case emState.New:
                    SetStateIconActive(emState.New, true);
                    SetStateIconActive(emState.Lvup, false);
                    SetStateIconActive(emState.LvMax, false);
                    break;
                case emState.Lvup:
                    SetStateIconActive(emState.New, false);
                    SetStateIconActive(emState.Lvup, true);
                    SetStateIconActive(emState.LvMax, false);
                    break;
                case emState.LvMax:
                    SetStateIconActive(emState.New, false);
                    SetStateIconActive(emState.Lvup, false);
                    SetStateIconActive(emState.LvMax, true);
                    break;
            }
        }
    }

    /// <summary>
    /// Missing icon objects are skipped, as with the buttons.
    /// </summary>
    public void SetStateIconActive(emState state, bool active)
    {
        if (m_stateObject[(int)state] != null)
        {
            m_stateObject[(int)state].SetActive(active);
        }
    }

    /// <summary>
    /// Defaults to no tabs.
    /// </summary>
    public void SetContentByState(ServerChaoState state, bool isGet)
    {
        SetContentByState(state, isGet, false);
    }

    public void SetContentByState(ServerChaoState state, bool isGet, bool isTab)
    {
        SetContent(state, null, isGet, isTab);
    }
    
    /// <summary>
    /// Defaults the status to Owned.
    /// </summary>
    public void SetContentByLevel(int id, int level, bool isGet)
    {
        SetContentByLevel(id, level, ServerChaoData.ChaoStatus.Owned, isGet);
    }
    /// <summary>
    /// Builds a state with the New, level-up and invite values cleared, so the popup shows no state
    /// icon other than LvMax for a MaxLevel status, and no invite line.
    /// </summary>
    public void SetContentByLevel(int id, int level, ServerChaoData.ChaoStatus status, bool isGet)
    {
        ServerChaoState state = new ServerChaoState();
        state.Id = id;
        state.Level = level;
        state.Status = status;
        state.IsLvUp = false;
        state.IsNew = false;
        state.NumInvite = 0;
        SetContent(state, null, isGet, false);
    }

    /// <summary>
    /// The non-null text sends UpdateMainSkillInfoFromContent down its text branch, which blanks
    /// the name, level and abilities and shows only this text.
    /// </summary>
    public void SetContentByText(int id, string text, bool isGet)
    {
        ServerChaoState state = new ServerChaoState();
        state.Id = id;
        state.Level = 0;
        state.Status = ServerChaoData.ChaoStatus.Owned;
        state.IsLvUp = false;
        state.IsNew = false;
        state.NumInvite = 0;
        SetContent(state, text, isGet, false);
    }

    /// <summary>
    /// Each call starts its own coroutine, so several calls in one frame each run UpdateContent on
    /// the next frame and all show the last entry pushed.
    /// </summary>
    void SetContent(ServerChaoState state, string text, bool isGet, bool isTab)
    {
        Content content = new Content();
        content.m_active = true;
        content.m_tab = isTab;
        content.m_get = isGet;
        content.m_state = state;
        content.m_text = text;
        m_stackedContent.Push(content);
        StartCoroutine(StartPendingActivation());
    }

    /// <summary>
    /// For example rarity 1 activates effects 0 and 1 and resets and replays their tweens, and
    /// deactivates effect 2; the power-up success handler passes 2 to play all three.
    /// </summary>
    void PlayAnimation(int rarity)
    {
        for (int i = 0; i < m_effectObject.Length; i++)
        {
            GameObject effObj = m_effectObject[i];
            if (effObj != null)
            {
                if (i <= rarity)
                {
                    effObj.SetActive(true);
                    UITweener[] tweener = effObj.GetComponentsInChildren<UITweener>();
                    if (tweener != null)
                    {
                        for (int t = 0; t < tweener.Length; t++)
                        {
                            tweener[t].Reset();
                            tweener[t].Play(true);
                        }
                    }
                }
                else
                {
                    effObj.SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// Turns every effect off regardless of rarity.
    /// </summary>
    void HideAnimation()
    {
        for (int i = 0; i < m_effectObject.Length; i++)
        {
            if (m_effectObject[i] != null)
            {
                m_effectObject[i].SetActive(false);
            }
        }
    }
    /// <summary>
    /// The update runs one frame after the push; if the popup object is still inactive then,
    /// UpdateContent returns and this push is not shown.
    /// </summary>
    private IEnumerator StartPendingActivation()
    {
        yield return null;
        UpdateContent();
    }
    /// <summary>
    /// Only started after a push, so Peek finds an entry; it stops early when the popup is inactive
    /// or the core widgets are unassigned, and m_topEntryContent is then left as before.
    /// </summary>
    private void UpdateContent()
    {
        if (!gameObject.active)
        {
            return;
        }
        if (m_chaoInfo == null || m_imageChao == null || m_nameLabel == null || m_levelLabel == null)
        {
            return;
        }
        
        m_topEntryContent = m_stackedContent.Peek();
        UpdateInfoFromContent(m_topEntryContent);

    }
    /// <summary>
    /// Tab buttons appear only for chaos that are not NotOwned and were pushed with tabs enabled;
    /// the view always resets to the main skill tab.
    /// </summary>
    void UpdateInfoFromContent(Content content)
    {
        bool showTabs = content.m_state.Status !=  ServerChaoData.ChaoStatus.NotOwned && content.m_tab;
        SetButtonActive(emButtonPos.Tab_MainSkill, showTabs);
        SetButtonActive(emButtonPos.Tab_PowerUp, showTabs);

        Trigger_MainSkillTab();
    }
    /// <summary>
    /// The info panel is hidden until the portrait finishes loading. A null state leaves the whole
    /// view unchanged.
    /// </summary>
    void UpdateMainSkillInfoFromContent(Content content)
    {
        ServerChaoState state = content.m_state;
        string text           = content.m_text;
        bool isGet            = content.m_get;
        if (state != null)
        {
            m_chaoInfo.SetActive(false);

            if (m_audioClipObject != null && isGet)
            {
                Audio.PlayClip(m_audioClipObject, false);
            }
            int id = state.Id;
            int rarity = DataMediator.GetChaoRarityById(id);
            SetRarity(rarity);

            // A null text means chao data mode, filled from the id; any other value, even empty,
            // switches to text mode.
            if (text == null)
            {
                // キャラデータ取得
                SetName(DataMediator.GetChaoNameById(id));
                if (state.Status == ServerChaoData.ChaoStatus.MaxLevel)
                {
                    SetLevel("Max");
                }
                else
                {
                    SetLevel(state.Level);
                }

                // Writes the power-up rank in both tabs, so the main skill panel also shows it.
                m_powerRank.SetRank(state.PowerUpLevel, ChaoPowerRank.emFormat.NumCount);

                // Priority is New, then MaxLevel, then level-up, so a new chao at max level shows
                // the New icon; the effects play only for obtained entries.
                if (state.IsNew)
                {
                    SetStateIcon(emState.New);
                    if (isGet)
                    {
                        PlayAnimation(rarity);
                    }
                }
                else if(state.Status == ServerChaoData.ChaoStatus.MaxLevel)
                {
                    SetStateIcon(emState.LvMax);
                    if (isGet)
                    {
                        PlayAnimation(rarity);
                    }
                }
                else if (state.IsLvUp)
                {
                    SetStateIcon(emState.Lvup);
                    if (isGet)
                    {
                        PlayAnimation(rarity);
                    }
                }
                else
                {
                    SetStateIcon(emState.None);
                }
                // The localized format string receives the invite count as its first argument.
                if (state.NumInvite > 0)
                {
                    string inviteText = LanguageStrings.First.GetString("CHAO_INFO_INVITE");
                    inviteText = string.Format(inviteText, state.NumInvite);
                    SetInviteText(inviteText);
                }
                else
                {
                    SetInviteText(string.Empty);
                }

                // Ability texts are packed to the top: if slots 0 and 2 have text and slot 1 has
                // none, they land in labels 0 and 1 and label 2 stays empty.
                int ability_cnt = 0;
                for (int i = 0; i < m_abilityLabel.Length; i++)
                {
                    SetAbility(i, string.Empty);
                    string ability_str = string.Empty;
                    int ability_id = DataMediator.GetChaoAbilityIdById(id, i);
                    // Level 0 is raised to 1 so the explanation lookup always gets a level of at
                    // least 1.
                    int ability_lv = state.Level < 1 ? 1 : state.Level;
					if( ability_id > 0)
					{
                    	ability_str = DataMediator.GetAbilityProcessExplanationById(ability_id, id, ability_lv);
					}
                    if (ability_str != string.Empty)
                    {
                        SetAbility(ability_cnt, ability_str);
                        ability_cnt++;
                    }
                }
                SetText(string.Empty);
            }
            else
            {
                // 空状態
                SetName(string.Empty);
                SetLevel(string.Empty);
                SetStateIcon(emState.None);
                for (int i = 0; i < m_abilityLabel.Length; i++)
                {
                    SetAbility(i, string.Empty);
                }
                SetText(text);
            }

            // A chao that is already leader or sub gets the sprite SetButtonType uses for Remove
            // on that button.
            if (m_leaderButtonSprite != null)
            {
                int ownChaoLeaderId = DataMediator.GetOwnChaoLeaderId();
                m_leaderButtonSprite.spriteName = (id == ownChaoLeaderId) ? "bt_font_equip_01" : "bt_font_equip_02";
            }
            if(m_subButtonSprite!=null)
            {
                int ownChaoSubId = DataMediator.GetOwnChaoSubId();
                m_subButtonSprite.spriteName = (id == ownChaoSubId) ? "bt_font_equip_01" : "bt_font_equip_03";
            }

            // For not-owned chaos the left and right buttons are hidden, and the center one only
            // when the plain ok sprite is showing; the portrait is tinted black.
            bool hideInfo = (state.Status == ServerChaoData.ChaoStatus.NotOwned);
            if (hideInfo)
            {
                if (m_okButtonSprite.enabled)
                {
                    SetButtonActive(emButtonPos.Center, false);
                }
                SetButtonActive(emButtonPos.Left, false);
                SetButtonActive(emButtonPos.Right, false);
            }

            // The portrait loads asynchronously by an id built from the chao id's index; only the
            // success callback reveals m_chaoInfo, so a failed load leaves the panel hidden.
            int chaoDid = Constants.MakeId(41, Constants.GetIdIndex(id));
            DLCManager.Instance.Load(
                    chaoDid,
                    delegate(AssetBundleResult result)
                    {
                        Texture tex = result.Texture;
                        Color color = (hideInfo == false) ? Color.white : Color.black;
                        SetChaoImage(tex, color);
                        m_chaoInfo.SetActive(true);
                    },
                    delegate(AssetBundleResult result) {
                    }) ;
        }
    }

    /// <summary>
    /// Reactivates every button position after the base clear, so the next content starts with all
    /// buttons on.
    /// </summary>
    protected override void Clear()
    {
        base.Clear();
        for (int i = 0; i < (int)emButtonPos.Num; i++)
        {
            SetButtonActive((emButtonPos)i, true);
        }
    }
    /// <summary>
    /// Drops the leader, sub and power-up callbacks along with the base ones so a later use of the
    /// popup cannot fire them.
    /// </summary>
    protected override void ClearButtonEvent()
    {
        base.ClearButtonEvent();
        TriggerLeaderButton = null;
        TriggerSubButton = null;
        TriggerPowerUpButton = null;
    }
    void UpdatePowerUpInfoFromContent(Content content)
    {
        UpdatePowerUpInfoFromState(content.m_state);
    }
    /// <summary>
    /// On this tab the level label shows the power-up level, for example 3 as "Lv.3", and 0 hides
    /// it.
    /// </summary>
    void UpdatePowerUpInfoFromState(ServerChaoState state)
    {
        m_powerRank.SetRank(state.PowerUpLevel, ChaoPowerRank.emFormat.NumCount);
        SetLevel(state.PowerUpLevel);

		// 曜日かどうか(文字側用)
		string time_sprite_name = string.Empty;
        // Picks the first day index that applies; the time loop below may still replace it.
        for(int i=1; i<s_timeIconWeek.Length; i++)
        {
			if(DataMediator.IsDisplayChaoPowerUpForDayById(state.Id, state.Level, i))
			{
				time_sprite_name = s_timeIconWeek[i];
				break;
			}	
        }
		for(int i=0; i<s_timeIconTime.Length; ++i)
		{		
			if(DataMediator.IsDisplayChaoPowerUpForBgTimeById(state.Id, state.Level, i))
			{
				time_sprite_name = s_timeIconTime[i];
				break;
			}	
		}

		// 入っている数を取得する
		int ability_cnt = 0;
		// 解放能力はない状態を取っていないので
		// 両方00以外とかそういう取得方法はしない
		// そのために入った数を一応取得しておく
        for (int i = 0; i < m_abilityPowerUpLabel.Length; i++)
        {
            // Labels are packed as in the main skill tab, and every filled slot gets the same time
            // icon chosen above.
            SetTimeIconAbility( i, string.Empty);
            SetPowerUpAbility( i, string.Empty);

            string power_str = string.Empty;
            int ability_id = DataMediator.GetChaoPowerUpIdById(state.Id, i);
            int give_power_level = state.PowerUpLevel;
			if( ability_id > 0)
			{
				power_str = DataMediator.GetChaoPowerUpProcessExplanationById(ability_id, state.Id, give_power_level);
			}
            if (power_str != string.Empty)
            {
                SetTimeIconAbility( ability_cnt, time_sprite_name);
                SetPowerUpAbility( ability_cnt, power_str);
                ability_cnt++;
            }
        }

        // Uses the first entry in the server list for this chao; with no entry the token info and
        // the button keep their previous state.
        ServerChaoPowerUpState ownChaoPowerUpState = null;
        List<ServerChaoPowerUpState> list = ServerInterface.ChaoPowerUpList;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].chaoId == state.Id)
            {
                ownChaoPowerUpState = list[i];
                break;
            }
        }

        if (ownChaoPowerUpState != null)
        {
            m_ownTokenInfo.UpdateNum();

            // Fills token slots in cost order up to the slot count; a token without an id or
            // amount disables its slot but still uses it. With three slots and two tokens, slot 2
            // is left as it was.
            int count = 0;
            int max = m_requiredTokenInfo.Length;
            var costTokens = ownChaoPowerUpState.costTokenData;
            int length = costTokens.Length;
            for (int i = 0; i < length; i++)
            {
                if (count < max)
                {
                    int itemId = costTokens[i].m_itemId;
                    int ownNum = ServerInterface.PlayerState.GetNumItemById(itemId);
                    int needNum = costTokens[i].m_num;
                    if (itemId > 0 && needNum > 0)
                    {
                        m_requiredTokenInfo[count].Init(itemId, ownNum, needNum);
                        m_requiredTokenInfo[count].enabled = true;
                    }
                    else
                    {
                        m_requiredTokenInfo[count].enabled = false;
                    }
                    count++;
                }
            }

            // Available with no red star cost shows plain PowerUp, available with a cost shows
            // PowerUpByRSR and that cost, and anything else shows Shortage.
            if (ownChaoPowerUpState.powerUpAvailable)
            {
                if (ownChaoPowerUpState.numCostRedstar == 0)
                {
                    m_powerUpButton.SetType(ChaoPowerUpButton.emType.PowerUp);
                }
                else
                {
                    m_powerUpButton.SetType(ChaoPowerUpButton.emType.PowerUpByRSR);
                    m_powerUpButton.SetCost(ownChaoPowerUpState.numCostRedstar);
                }
            }
            else
            {
                m_powerUpButton.SetType(ChaoPowerUpButton.emType.Shortage);
            }
        }
    }
    /// <summary>
    /// Indexes past the label count are ignored.
    /// </summary>
    public void SetPowerUpAbility(int index, string text)
    {
        if (m_abilityPowerUpLabel != null && m_abilityPowerUpLabel.Length > index)
        {
            if (m_abilityPowerUpLabel[index] != null)
            {
                m_abilityPowerUpLabel[index].text = text;
            }
        }
    }
    /// <summary>
    /// An empty sprite name hides the icon object instead of showing a blank sprite.
    /// </summary>
    public void SetTimeIconAbility(int index, string spriteName)
    {
        if (m_abilityTimeIconSprite != null && m_abilityTimeIconSprite.Length > index)
        {
            if (m_abilityTimeIconSprite[index] != null)
            {
				// 数値が入っているのなら表示すべきと見て良い
				// そうでないのなら表示しない
                if (spriteName != string.Empty)
                {
                    m_abilityTimeIconSprite[index].spriteName = spriteName;
                    m_abilityTimeIconSprite[index].gameObject.SetActive(true);
                }
                else
                {
                    m_abilityTimeIconSprite[index].gameObject.SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// Blocks the button while the purchase runs; the first callback starts WaitingForPurchase and
    /// the second unblocks the button.
    /// </summary>
    void Trigger_PowerUpButton()
    {
        StorePurchases.RequestPurchase(
            StoreContent.emGroup.ChaoPowerUp, 
            m_topEntryContent.m_state.Id, 
            StorePurchases.LowCurrencyResponse.PurchaseCurrencyAndItem,
            delegate()
            {
                StartCoroutine(WaitingForPurchase());
            },
            delegate()
            {
                m_powerUpButton.Blocked = false;
            });
        m_powerUpButton.Blocked = true;
    }
    /// <summary>
    /// Waits for the reward popup trigger to go idle, then until the chao popup trigger stops
    /// idling, and then hides the dialog.
    /// </summary>
    IEnumerator WaitingForPurchase()
    {
        GuiTrigger guiTrigger = DialogStack.GetDialogTrigger(DialogStack.Type.RewardPopup);
        do { yield return null; } while (!guiTrigger.Idling);

        guiTrigger = DialogStack.GetDialogTrigger(DialogStack.Type.ChaoPopup);
        do { yield return null; } while (guiTrigger.Idling);

        DialogStack.HideDialog();
    }
    /// <summary>
    /// A null entry is ignored. Success raises the power-up only for the ChaoPowerUp group, using
    /// the entry's item id as the chao id, while a non-success result unblocks the button for any
    /// group.
    /// </summary>
    void Event_OnStorePurchaseCompleted(StoreContent.StoreEntry thisEntry, StorePurchases.Result result)
    {
        if (thisEntry == null)
        {
            return;
        }

        if (result == StorePurchases.Result.Success)
        {
            if (thisEntry.group == StoreContent.emGroup.ChaoPowerUp)
            {
                Event_PowerUpChao(thisEntry.itemId);
                if (m_triggerPowerUpButton != null)
                {
                    m_triggerPowerUpButton();
                }
                ClearButtonEvent();
            }
        }
        else
        {
            // Failed or Canceled
            m_powerUpButton.Blocked = false;
        }
    }

    // technical
    void Event_PowerUpChao(int id)
    {
        // Uses the same flag and timeout coroutine as the equip request.
        EventDispatch.GenerateEvent("ServerChaoPowerUp", id);
        m_waitingFlag = true;
        StartCoroutine(WaitingForServer(m_wait));
    }
    /// <summary>
    /// Plays all three effect layers, refreshes the power-up panel from the displayed entry, and
    /// lets the button be pressed again.
    /// </summary>
    void Event_ServerChaoPowerUp_Succeeded(ServerChaoPowerUpState chaoPowerUpState, int numFreeRedRings, int numBuyRedRings)
    {
        m_waitingFlag = false;
		PlayAnimation( 2 );
        UpdatePowerUpInfoFromContent(m_topEntryContent);
        m_powerUpButton.Blocked = false;
    }
    /// <summary>
    /// Runs as a coroutine because it must wait for the server info dialog.
    /// </summary>
    void Event_ServerChaoPowerUp_Failed(ServerInterface.StatusCode statusCode)
    {
        StartCoroutine(Coroutine_ServerChaoPowerUp_Failed(statusCode));
    }
    /// <summary>
    /// After the server info dialog goes idle, a shortage of red star rings opens the not-enough
    /// dialog for the ChaoWheelRSR store entry; every failure unblocks the button.
    /// </summary>
    IEnumerator Coroutine_ServerChaoPowerUp_Failed(ServerInterface.StatusCode statusCode)
    {
        m_waitingFlag = false;
        GuiTrigger guiTrigger = DialogStack.GetDialogTrigger(DialogStack.Type.ServerInfo);
        do { yield return null; } while (!guiTrigger.Idling);
        if (statusCode == ServerInterface.StatusCode.NotEnoughRedStarRings)
        {
            StoreContent.emGroup storeGroup = StoreContent.emGroup.ChaoWheelRSR;
            StoreContent.StoreEntry storeEntry = StoreContent.GetStoreEntry(storeGroup);
            StorePurchases.DisplayNotEnoughDialog(storeEntry);
        }
        m_powerUpButton.Blocked = false;
    }

	/// <summary>
	/// Shows the token notice text from the server in a message popup.
	/// </summary>
	void Trigger_TokenInfoButton()
	{
		string MessageBody = ServerInterface.NoticeMessage.GetMessage(ServerNoticeMessage.CHAO_TOKEN_NOTE_MESSAGE_ID);
		PopupMessage popup = PopupBase.Create<PopupMessage>(DialogStack.Type.MessagePopup);
		popup.SetContent(MessageBody, true, false, false, false, false);
		DialogStack.GetDialogTrigger(DialogStack.Type.MessagePopup);
	}

    // internal class
    class Content
    {
        /// <summary>
        /// One pushed display request: m_tab allows the tab buttons, m_get enables the sound and
        /// effects, m_state supplies the chao data, and a non-null m_text switches to text mode.
        /// </summary>
        public bool m_active;
        public bool m_tab;
        public bool m_get;
        public ServerChaoState m_state;
        public string m_text;
    }
}
