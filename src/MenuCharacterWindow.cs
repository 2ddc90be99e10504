/*
 * Drives the character menu window: it shows the selected character's name, level, costs,
 * abilities and progress toward the next ability, and sends select and purchase requests. The
 * selection itself lives in a static shared with MenuCharacterUpgrade. Start registers for the
 * selection and server reply events. RefreshAll rebuilds the detail, next-ability and badge panels
 * from DataMediator and campaign data, on the first start, whenever the selection event fires and
 * after an upgrade succeeds. m_isActiveButtons is pushed to the panel every frame in Update, and
 * is cleared while a tutorial is pending or a select request awaits its reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Belletra; //  for data mediators


/// <summary>
/// Menu character window.
/// 
/// Control the selection of characters.
/// </summary>
public class MenuCharacterWindow : MonoBehaviour
{
    /// <summary>
    /// Character info text keys
    /// </summary>
    private string[] CharacterComment = new string[]
    {
        string.Empty,
        "CHARACTER_INFO_TAILS",
        "CHARACTER_INFO_AMY",
        "CHARACTER_INFO_KNUCKLES",
        "CHARACTER_INFO_SHADOW",
    };

    [SerializeField]
    private GuiTrigger m_guiTrigger;
    [SerializeField]
    private UILabel m_guideText;
    [SerializeField]
    private UILabel m_nameText;
    [SerializeField]
    private AudioClip m_unlockAudio;
    [SerializeField]
    private GameObject m_effectObject;

    /// <summary>
    /// Clone of m_effectObject made by PlayAnimation; it is held so HideAnimation can destroy it
    /// before a new one is made or when the window is disabled.
    /// </summary>
    private GameObject m_effectCopied;

    /// <summary>
    /// button user characters
    /// </summary>
    [SerializeField]
    private MenuCharacterUseButton m_useButton;

    [SerializeField]
    private MenuCharacterDetail m_detailPanel;
    [SerializeField]
    private MenuCharacterNextAbility m_nextPanel;
    [SerializeField]
    private MenuCharacterPortrait m_character;

    /// <summary>
    /// Read every frame by Update and pushed to the panel's buttons; false during a tutorial delay
    /// and between a select request and its reply.
    /// </summary>
    private bool m_isActiveButtons = true;

    [SerializeField]
    private MenuBadge m_unreadMessage;

    /// <summary>
    /// Stored in MenuCharacterUpgrade, so this window and that class read and write the same
    /// selection.
    /// </summary>
    public static Characters.Type CurrentCharacterSelection
    {
        get { return MenuCharacterUpgrade.CurrentCharacterSelection; }
        set { MenuCharacterUpgrade.CurrentCharacterSelection = value; }
    }
    public static int CurrentCharacterSelectionIndex
    {
        // Integer value of the enum, used as the index for DataMediator lookups and as the index
        // part of Constants.MakeId.
        get { return (int)MenuCharacterUpgrade.CurrentCharacterSelection; }
    }

    private enum State
    {
        Idle,
        SpendingTokens,
        WaitingForSpendResponse,
        BuyingTokens,
        WaitingForBuyResponse
    }

    [SerializeField]
    private GameObject m_tutorialObject;

    private State m_unlockState;

    /// <summary>
    /// Setting a different value refreshes the select-button blockers; assigning the current value
    /// does nothing.
    /// </summary>
    private State UnlockState
    {
        get { return m_unlockState; }

        set
        {
            if (m_unlockState != value)
            {
                m_unlockState = value;
                UpdateCharacterSelectButtons();
            }
        }
    }

    /// <summary>
    /// Registers for the selection and server reply events, then fills every panel once.
    /// </summary>
    void Start()
    {
        EventDispatch.RegisterInterest("OnCharacterSelect", this);

        EventDispatch.RegisterInterest("ServerUpgradeCharacter_Succeeded", this);
        EventDispatch.RegisterInterest("ServerUpgradeCharacter_Failed", this);
        EventDispatch.RegisterInterest("ServerSelectCharacter_Succeeded", this);
        EventDispatch.RegisterInterest("ServerSelectCharacter_Failed", this);

        RefreshAll();
    }

    void Update()
    {
        // Skipped while the trigger is in a transition, so the button state is only forced between
        // transitions.
        if (null != m_guiTrigger && !m_guiTrigger.Transition)
        {
            m_guiTrigger.SetActivePanelButtons(m_isActiveButtons);
        }
    }

    /// <summary>
    /// Raises the enable event.
    /// </summary>
    void OnEnable()
    {
        // Each enable resets the unlock state, re-raises the selection event one frame later and
        // checks for the hero-selection tutorial with a one-second delay.
        StartCoroutine(InitialiseMenu());

        // チュートリアル再生：ヒーローを選ぼう
        TutorialCheck(Constants.Tutorial.emId._6, null, 1.0f);
    }

    void OnDisable()
    {
        HideAnimation();
    }

    /// <summary>
    /// Initialises the menu.
    /// </summary>
    /// <returns>The menu.</returns>
    IEnumerator InitialiseMenu()
    {
        // Going back to Idle also clears any button blocking left from a previous visit, through
        // the UnlockState setter, if the state was not already Idle.
        UnlockState = State.Idle;

        // Waits one frame, then raises OnCharacterSelect, the event this window itself registers
        // for in Start.
        yield return null;

        EventDispatch.GenerateEvent("OnCharacterSelect");
    }

    /// <summary>
    /// チュートリアルチェック
    /// </summary>
    /// <param name="id"></param>
    /// <param name="action"></param>
    /// <param name="seconds"></param>
    /// <returns></returns>
    private bool TutorialCheck(Constants.Tutorial.emId id, System.Action action, float seconds)
    {
        // Scans the tutorial controllers on m_tutorialObject. The first one whose id matches and
        // whose Check passes is started after the delay, and the result is true. If none matches
        // or passes, nothing starts and false is returned.
        bool ret = false;
        MenuTutorialControler[] ctrls = m_tutorialObject.GetComponents<MenuTutorialControler>();
        if(ctrls != null)
        {
            for (int i = 0; i < ctrls.Length; ++i)
            {
                MenuTutorialControler ctrl = ctrls[i];
                if (ctrl.tutorialId == id)
                {
                    if (ctrl.Check() == true)
                    {
                        StartCoroutine(StartTutorial(ctrl, action, seconds));
                        ret = true;
                        break;
                    }
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// チュートリアルスタート
    /// </summary>
    /// <param name="ctrl"></param>
    /// <param name="action"></param>
    /// <param name="seconds"></param>
    /// <returns></returns>
    IEnumerator StartTutorial(MenuTutorialControler ctrl, System.Action action, float seconds)
    {
        // Buttons stay inactive for the whole delay and come back only after the tutorial has been
        // started.
        m_isActiveButtons = false;
        yield return new WaitForSeconds(seconds);
        ctrl.StartTutorial(action);
        m_isActiveButtons = true;
    }

    /// <summary>
    /// triggers abilties for character
    /// </summary>
    private void Trigger_UseCharacter()
    {
        // The character is set and loaded locally before the server is told. Buttons then stay
        // inactive until the ServerSelectCharacter_Succeeded or _Failed handler sets them active
        // again.
        CharacterManager.CurrentCharacter = CurrentCharacterSelection;
        CharacterManager.Singleton.Load();

        EventDispatch.GenerateEvent("ServerSelectCharacter", Constants.MakeId(Constants.ItemType.characters, CurrentCharacterSelectionIndex));

        m_isActiveButtons = false;
    }

    private void Trigger_UnlockButton()
    {
        // Asks the store for the upgrade item of the selected character; with too little currency,
        // the request buys the currency and the item together.
        StorePurchases.RequestPurchase(
            StoreContent.emGroup.CharacterUpgrade,
            Constants.MakeId(Constants.ItemType.characters, CurrentCharacterSelectionIndex),
            StorePurchases.LowCurrencyResponse.PurchaseCurrencyAndItem);
    }

    void Event_OnCharacterSelect()
    {
        // characters unlocked
        RefreshAll();
    }

    void Event_ServerUpgradeCharacter_Succeeded(ServerPlayerState playerState)
    {
        int currentCharacterIndex = CurrentCharacterSelectionIndex;
        int charaId = Constants.MakeId(Constants.ItemType.characters, currentCharacterIndex);

        // キャラがレベルアップする前のステータスを取得しておく
        int newCharaLevel = DataMediator.GetOwnCharacterLevelByIndex(currentCharacterIndex);
        // The level read here is treated as the new one. The previous level is one less, but never
        // below 1: a new level of 3 gives 2, and a new level of 1 gives 1.
        int prevCharaLevel = newCharaLevel > 1 ? newCharaLevel - 1 : 1;

        // Read before RefreshAll assigns the button's Unlock anew, so it still holds the state
        // from the previous refresh. The extra effect animation plays only when that state was
        // already true.
        bool unlockStatus = m_useButton.Unlock;
        int orgNextLevel = m_nextPanel.Level;
        int uploadNextLevel = orgNextLevel;

        // Going back to Idle refreshes the button blockers, and the panels are then rebuilt for
        // the new level.
        UnlockState = State.Idle;

        RefreshAll();

        uploadNextLevel = m_nextPanel.Level;

        // キャラアップグレード成功のエフェクト
        {
            // The shared unlock particle is moved under the portrait, centred on it, cleared and
            // replayed.
            ParticleSystem unlockParticle = FrontEndParticles.Instance.m_characterUnlock;
            unlockParticle.transform.parent = m_character.transform;
            unlockParticle.transform.localPosition = Vector3.zero;
            unlockParticle.gameObject.SetActiveRecursively(true);
            unlockParticle.Clear();
            unlockParticle.Play();

            if (unlockStatus)
                PlayAnimation();
        }

        // Each loop below counts the leading abilities whose flag comes back true, stopping at the
        // first false flag or at empty text. For example, flags true, true, false give a count of
        // 2.
        bool before = false;
        bool after = false;
        string name = string.Empty;
        int beforeLev = 0;
        int afterLev = 0;

        // 「〇〇を解除」能力がレベルごとに増加
        for (int i = 0; ; ++i)
        {
            name = DataMediator.GetCharacterAbilityProcessExplanationById(out before, i, charaId, prevCharaLevel);
            if (name == string.Empty)
                break;
            if (before == false)
                break;
            ++beforeLev;
        }
        // This second count uses the new level. When the two counts differ, the message popup is
        // shown after a one-second wait.
        for (int i = 0; ; ++i)
        {
            name = DataMediator.GetCharacterAbilityProcessExplanationById(out after, i, charaId, newCharaLevel);
            if (name == string.Empty)
                break;
            if (after == false)
                break;
            ++afterLev;
        }
        // 能力が解除されたら、チュートリアルを発動
        if (beforeLev != afterLev)
        {
            // アップグレードポップアップが閉じるまで
            StartCoroutine(AnlockMessageCoroutine(1.0f));
        }
    }

    IEnumerator AnlockMessageCoroutine(float seconds)
    {
        // After the delay, a message popup opens with an empty OK handler; its close and back
        // buttons are hidden.
        yield return new WaitForSeconds(seconds);

        string message = LanguageStrings.First.GetString("TUTORIAL_MENU06");
        PopupMessage dialog = PopupBase.Create<PopupMessage>(DialogStack.Type.MessagePopup);
        dialog.SetMessageContent(message);
        dialog.TriggerOkButton = () => { return; };
        dialog.VisibleCloseButton = false;
        dialog.VisibleBackButton = false;
    }

    void Event_ServerUpgradeCharacter_Failed(ServerInterface.StatusCode statusCode)
    {
        // A failed upgrade only releases the unlock state; the panels are not refreshed.
        UnlockState = State.Idle;
    }

    void Event_ServerSelectCharacter_Succeeded()
    {
        // Re-enables the buttons that Trigger_UseCharacter held off.
        m_isActiveButtons = true;
        PropertyStore.Save(); // save it immediately!
        // スロットに入れたら、詳細ウィンドウを表示。
        List<MenuItemInfo> itemSlot = RunModifierStorage.SlotItem;
        // For the first slot item whose id has type 14 and whose index equals the current
        // character, Select(null, 0) is called on the badge window. Later items are not checked.
        if (itemSlot != null)
        {
            for (int i = 0; i < itemSlot.Count; ++i)
            {
                MenuItemInfo itemInfo = itemSlot[i];
                int itemIndex = Constants.GetIdIndex(itemInfo.ItemId);
                int itemType = Constants.GetIdType(itemInfo.ItemId);

                if (itemType == 14 && itemIndex == (int)CharacterManager.CurrentCharacter)
                {
                    MenuCharaBadgeWindow.Instance.Select(null, 0);
                    break;
                }
            }
        }

        // The page move runs whether or not a slot item matched.
        MenuStack.MoveToPage(null, false);
    }

    void Event_ServerSelectCharacter_Failed(ServerInterface.StatusCode statusCode)
    {
        // Only the buttons are restored; the character set locally in Trigger_UseCharacter is left
        // as it is.
        m_isActiveButtons = true;
    }

    /// <summary>
    /// Plaies the animation.
    /// </summary>
    private void PlayAnimation()
    {
        // Any earlier copy is removed first, so PlayAnimation keeps at most one clone alive.
        HideAnimation();
        // A clone is made only when the template has a parent. It is placed under that parent with
        // the template's local position and scale, activated, and every UITweener in it is started
        // with Play(true).
        if (m_effectObject.transform.parent != null)
        {
            m_effectCopied = Instantiate(m_effectObject) as GameObject;
            if (m_effectCopied != null)
            {
                m_effectCopied.transform.parent = m_effectObject.transform.parent;
                m_effectCopied.transform.localPosition = m_effectObject.transform.localPosition;
                m_effectCopied.transform.localScale = m_effectObject.transform.localScale;

                m_effectCopied.SetActive(true);

                UITweener[] tweeners = m_effectCopied.GetComponentsInChildren<UITweener>();
                if (tweeners != null)
                {
                    for (int i = 0; i < tweeners.Length; ++i)
                        tweeners[i].Play(true);
                }
            }
        }
    }
    /// <summary>
    /// Hides the animation.
    /// </summary>
    private void HideAnimation()
    {
        if (m_effectCopied != null)
        {
            // Deactivated first because Destroy takes effect only at the end of the frame. The
            // field is cleared so later calls skip it.
            m_effectCopied.SetActive(false);
            Destroy(m_effectCopied);
            m_effectCopied = null;
        }
    }

    /// <summary>
    /// Detail panel first, then the next-ability panel, then the unread badge; each one reads the
    /// current selection on its own.
    /// </summary>
    void RefreshAll()
    {
        RefreshDetailPanels();
        RefreshNextPanels();
        RefreshBadges();
    }

    /// <summary>
    /// 能力一覧情報
    /// </summary>
    void RefreshDetailPanels()
    {
        // Fills the detail panel for the selection. An unlocked character's name gets a suffix
        // such as " Lv.3", or " Lv.Max" at max level. Its cost is the level-up cost, or 0 at max
        // level, and the comment is cleared. A locked character shows the unlock cost, and its
        // comment comes from the key CHARACTER_INFO_ followed by the character id.
        int currentCharacterIndex = CurrentCharacterSelectionIndex;
        int charaId = Constants.MakeId(Constants.ItemType.characters, currentCharacterIndex);
        string name = CharacterManager.GetCharacterName(CurrentCharacterSelection);
        int cost = 0;
        int campaignCost = 0;

        // abilityを考えるのに、レベルは絶対必要
        bool isUnlocked = DataMediator.GetOwnCharacterIsUnlockedByIndex(currentCharacterIndex);
        m_detailPanel.Unlock = isUnlocked;
        m_useButton.Unlock = isUnlocked;

        bool maxLevel = DataMediator.GetOwnCharacterIsMaxLevelByIndex(currentCharacterIndex);
        int level = 0;
        if (isUnlocked)
        {
            level = DataMediator.GetOwnCharacterLevelByIndex(currentCharacterIndex);

            // ステータスが解放されていても、レベルが上限に達していたら、
            // Lvの項目は出す。
            string lv = " Lv.";
            if (maxLevel == true)
            {
                lv += "Max";
            }
            else
            {
                lv += level.ToString();

                cost = DataMediator.GetOwnCharacterLevelUpCostByIndex(currentCharacterIndex);
                // The campaign price is looked up with the same character id, giving 0 when no
                // matching campaign runs.
                campaignCost = GetUpgradeCampaignCost(charaId, cost);
            }
            name += lv;

            // ヒーローが解放されていないと、解放楽しむようの説明を表示する
            m_detailPanel.Comment = string.Empty;
        }
        else
        {
            cost = DataMediator.GetOwnCharacterUnlockCostByIndex(currentCharacterIndex);
            campaignCost = GetUpgradeCampaignCost(charaId, cost);

            string message = LanguageStrings.First.GetString("CHARACTER_INFO_" + charaId);
            m_detailPanel.Comment = message;
        }

        // キャラステータスのほうはDetailに
        m_detailPanel.Name = name;
        m_detailPanel.Cost = cost;
        m_detailPanel.CampaignCost = campaignCost;
        m_detailPanel.LevelMax = maxLevel;

        m_detailPanel.ClearAbilityText();
        // Ability lines are listed only for an unlocked character, index by index, until the first
        // empty text.
        if (isUnlocked)
        {
            // 能力（実装されているものだけ）
            for (int i = 0; ; ++i)
            {
                string abilityText = DataMediator.GetCharacterAbilityProcessExplanationById(i, charaId, level);
                if (abilityText == string.Empty)
                    break;
                m_detailPanel.AddAbilityText(i, abilityText);
            }
        }
    }

    /// <summary>
    /// アップグレードコストのキャンペーンがあったらそれを返す
    /// </summary>
    /// <param name="characterId"></param>
    /// <returns></returns>
    int GetUpgradeCampaignCost(int characterId, int cost)
    {
        // Returns the content value of the first in-session campaign for this id whose type is
        // CharacterUpgradeCost, or 0 when there is none. Null entries are skipped.
        int campaignCount = ServerInterface.CampaignState.CampaignCount(characterId);
        for (int i = 0; i < campaignCount; ++i)
        {
            ServerCampaignData campaignData = ServerInterface.CampaignState.GetCampaignInSession(characterId, i);
            if (campaignData != null)
            {
                // キャラアップグレードコスト安くするキャンペーン実施中？
                if (campaignData.campaignType == (int)Constants.Campaign.emType.CharacterUpgradeCost)
                {
                    return campaignData.iContent;
                }
            }
        }

        return 0;
    }

    /// <summary>
    /// 能力解除列
    /// </summary>
    void RefreshNextPanels()
    {
        // Shows progress toward the next ability. A locked character counts as level 1. Two
        // DataMediator lookups fill the out values, and their true or false results choose both
        // the gauge formula and the text shown.
        int currentCharacterIndex = CurrentCharacterSelectionIndex;
        int level = 1;

        // テーブルのタグ検出。
        int lastTagId = 0;
        int lastTagOpenLv = 0;
        int lastTagIsOpen = 0;
        int openCostMaxLevelIndex = 1;
        bool lastTagTet = false;

        int costMaxLastAbilityTagId = 0;
        int costMaxLastAbilityTagOpenOpenLv = 0;
        int costMaxLastAbilityTagIsOpen = 0;
        int lastAbilityTagOpenOpenLv = 1;
        bool lastAbilityTagTet = false;

        // 自キャラレベルを考えるので、ゲットしてから。
        if (DataMediator.GetOwnCharacterIsUnlockedByIndex(currentCharacterIndex))
        {
            level = DataMediator.GetOwnCharacterLevelByIndex(currentCharacterIndex);
        }

        // 最後の能力取得
        lastTagTet = DataMediator.FindCharacterDifferAbilityByIndex(currentCharacterIndex, level, out lastTagId, out lastTagOpenLv, out lastTagIsOpen, out openCostMaxLevelIndex);

        // コストマックス時の最後の能力取得
        lastAbilityTagTet = DataMediator.FindCharacterLastGetAbilityByIndex(currentCharacterIndex, level, out costMaxLastAbilityTagId, out costMaxLastAbilityTagOpenOpenLv, out costMaxLastAbilityTagIsOpen, out lastAbilityTagOpenOpenLv);


        // ---- ゲージ
        // 最後が見つけれなかったら、フルゲージ。
        if (lastTagTet == false)
        {
            // When the first lookup finds nothing, the gauge is full.
            m_nextPanel.Progress = 100;
        }
            // レベル限界で最後の能力がある時
        else if (lastAbilityTagTet)
        {
            // The gauge is the share of the span from the last ability's level up to
            // openCostMaxLevelIndex that has been covered, in integer percent. For example, a
            // target of 10, a last ability at 5 and a level of 7 give a span of 5 with 3 left, so
            // 100 - 300/5 = 40.
            int lastUnlockAbilityLevel = openCostMaxLevelIndex - lastAbilityTagOpenOpenLv;
            int unlockAbilityLenvelIndex = openCostMaxLevelIndex - level;
            m_nextPanel.Progress = 100 - (unlockAbilityLenvelIndex * 100) / lastUnlockAbilityLevel;
        }
            // レベル限界で最後の能力が無かったら
        else
        {
            // Without a last ability, the span starts at level 1. For example, a target of 10 and
            // a level of 4 give a span of 9 with 6 left, so 100 - 600/9 = 100 - 66 = 34.
            int maxlevel = openCostMaxLevelIndex - 1;
            int unlockMaxLevelIndex = openCostMaxLevelIndex - level;
            m_nextPanel.Progress = 100 - (unlockMaxLevelIndex * 100) / maxlevel;
        }

        // カウンターからレベル値を取る
        if (lastTagTet)
        {
            // Shows the first lookup's target level and the text of that ability.
            m_nextPanel.Level = openCostMaxLevelIndex;
            int charaId = Constants.MakeId(Constants.ItemType.characters, currentCharacterIndex);
            m_nextPanel.Detail = DataMediator.GetAbilityExplanationById(lastTagId, charaId, lastTagOpenLv);
        }
        // 最後が見つかっていて、レベル最大時コストで解除する
        else if (lastAbilityTagTet && DataMediator.GetOwnCharacterIsMaxLevelByIndex(currentCharacterIndex))
        {
            // Only at max level does the second lookup's ability fill the panel. In any other
            // case, Level and Detail keep what an earlier refresh set.
            m_nextPanel.Level = lastAbilityTagOpenOpenLv;
            int charaId = Constants.MakeId(Constants.ItemType.characters, currentCharacterIndex);
            m_nextPanel.Detail =
              DataMediator.GetAbilityExplanationById(costMaxLastAbilityTagId, charaId, costMaxLastAbilityTagOpenOpenLv);
        }
    }

    void RefreshBadges()
    {
        if (null != m_unreadMessage)
        {
            // A positive unread count is shown as its number; zero or less hides the badge's whole
            // game object.
            int num = ServerInterface.PlayerState.m_numUnreadMessages;
            if (0 < num)
            {
                m_unreadMessage.SetText(num.ToString());
                m_unreadMessage.enabled = true;
            }
            else
            {
                m_unreadMessage.enabled = false;
            }
        }
    }

    void UpdateCharacterSelectButtons()
    {
        // Buttons are blocked only in the two waiting states.
        bool isBlocked = (UnlockState == State.WaitingForBuyResponse || UnlockState == State.WaitingForSpendResponse);

        // GetComponentsInChildren without arguments returns only active objects, so inactive
        // select buttons keep their previous blocked state.
        foreach (CharacterSelectButton button in transform.GetComponentsInChildren<CharacterSelectButton>())
        {
            GuiButtonBlocker buttonBlocker = button.GetComponent<GuiButtonBlocker>();
            buttonBlocker.Blocked = isBlocked;
        }
    }
}
