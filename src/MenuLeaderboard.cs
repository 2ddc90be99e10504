/*
 * Shows the weekly leaderboard, or the previous week's, as a scrolling list that reuses a fixed
 * pool of 31 list items as a movable window over the loaded entries. A refresh clears the data and
 * raises a server request through EventDispatch. The success or failure handler sets
 * m_isNeedRefresh, and the next Update rebuilds the ranked and unranked entry lists from
 * ServerInterface and lays the window out again. Reaching the top or bottom edge of the draggable
 * camera moves the window, and a trailing more row asks for the next page while either source
 * still has data. Rows also offer an energy send behind a confirm dialog, and on enable coroutines
 * can run nickname, tutorial and previous-week prize and reset dialogs while panel buttons are
 * off.
 */
using System.Collections.Generic;
using UnityEngine;
using Belletra;

/// <summary>
/// Initialize must run before the component is enabled or updated, since it creates the pooled list
/// items, the entry collections and s_instance that OnEnable, Update and the static methods all
/// use.
/// </summary>
public class MenuLeaderboard : MonoBehaviour
{
    // 描画上限分
    private const int NumDisplayEntry = 6;
    // 一度に表示処理をする件数
    private const int NumDisplayListEntry = 30;
    // リストアイテムの数
    private const int NumListItem = 31;
    // 画面遷移の待ち時間
    private const float DialogWaitTime = 0.5f;
    /// <summary>
    /// Seconds the previous-week flow waits, after the parent panel's transition has ended, before
    /// it shows the tap-next popup.
    /// </summary>
    private const float BeforeRankingTime = 2.0f;

    [SerializeField]
    private UIDraggableCamera m_draggableCamera = null;

    [SerializeField]
    private UIDragPanelContents m_entryTemplate = null;

    [SerializeField]
    private Texture2D m_defaultAvatar = null;

    [SerializeField]
    private GameObject m_messageBadge = null;

    [SerializeField]
    private UITexture m_inviteTexture = null;

    [SerializeField]
    private UILabel m_titleLabel = null;

    [SerializeField]
    private UILabel m_inviteMsgLabel = null;

    [SerializeField]
    private UILabel m_inviteNumLabel = null;

    private GuiTrigger m_parentGuiTrigger = null;

    /// <summary>
    /// Event names registered in one pass by RegisterInterestEvent; each name matches the suffix of
    /// an Event_ handler further down.
    /// </summary>
    private readonly string[] s_InterestEvent =
    {
        "ServerGetLeaderboardEntries_Succeeded",
        "ServerGetLeaderboardEntries_Failed",
        "ServerSendMessage_Succeeded",
        "ServerSendMessage_Failed",
        "OnGuiTransition",
        "ServerRetrievePlayerState_Succeeded",
        "ServerRetrievePlayerState_Failed",
    };

    private UIDraggablePanel m_draggablePanel = null;
    /// <summary>
    /// Found in Initialize; set to sorted and repositioned after every relocation so rows stack in
    /// slot order.
    /// </summary>
    private UIGrid m_displayGrid = null;
    /// <summary>
    /// Camera local position saved in Initialize so ResetDragCamera can scroll the list back to its
    /// start.
    /// </summary>
    private Vector3 m_cameraInitPos;

    /// <summary>
    /// Slot index in m_displayEntries that holds the more row, or -1 when RelocationListItem placed
    /// none; Trigger_ReachListEdge widens its bottom step by one when a more row exists.
    /// </summary>
    private int m_displayMoreIndex = -1;
    /// <summary>
    /// Its IsHitY test decides which rows count as on screen when UpdateListItem loads avatars
    /// lazily.
    /// </summary>
    private Belletra.UIDraggableCameraHit m_draggableCameraHit;

    /// <summary>
    /// Row data for one player; m_rank above zero puts the item in m_serverEntries, zero or below
    /// in m_serverOutsideEntries (see AddEntry).
    /// </summary>
    private class RankItem
    {
        public string m_id = null;
        public string m_imageUrl = null;
        public string m_name = null;
        public long m_score = 0;
        public int m_rank = 0;
        public int m_itemId = 0;
        public int m_itemNum = 0;
        /// <summary>
        /// For other players this comes from IsSentEnergy on ranking entries or IsRequestedEnergy
        /// on friend entries; it decides whether the send button or the sent icon shows.
        /// </summary>
        public bool m_energySent = false;
        public bool m_comeback = false;
    }

    /// <summary>
    /// Pairs a pooled list item with the RankItem it currently shows; m_serverEntry is null while
    /// the item is hidden or shows the more row.
    /// </summary>
    private class DisplayRankEntry
    {
        public RankItem m_serverEntry = null;
        public GameObject m_listItem = null;
    }

    /// <summary>
    /// Entries with rank zero or below, such as friends without a ranking row or an unranked local
    /// player; they follow all ranked entries and are shown only once every ranking page is read.
    /// </summary>
    private List<RankItem> m_serverOutsideEntries = null;
    /// <summary>
    /// Ranked entries in the order AddEntry received them; entries from later pages are appended by
    /// each rebuild.
    /// </summary>
    private List<RankItem> m_serverEntries = null;
    private List<DisplayRankEntry> m_displayEntries = null;
    /// <summary>
    /// Player id to RankItem, so AddEntry keeps each id once across the ranking, own and friend
    /// sources and across pages until Clear empties it.
    /// </summary>
    private Dictionary<string, RankItem> m_registDic = null;
    /// <summary>
    /// Row whose send-energy confirm dialog is open; set by Trigger_SendEnergy and cleared by the
    /// OK and cancel handlers and by Clear.
    /// </summary>
    private DisplayRankEntry m_stagedDisplayEntry = null;

    /// <summary>
    /// True while the server reports further ranking or friend pages; either flag keeps the more
    /// row and the next-page request available.
    /// </summary>
    private bool m_stillReadRank = true;
    private bool m_stillReadFriend = true;
    /// <summary>
    /// Offsets for the next request: 0 after Clear, lastOffset + 1 after a reply, and -1 once that
    /// source is exhausted.
    /// </summary>
    private int m_requestStartOffsetRank = 0;
    private int m_requestStartOffsetFriend = 0;
    private bool m_isInitialized = false;
    /// <summary>
    /// False from Clear until a server reply, success or failure, arrives; IsFinishRefresh exposes
    /// it to the previous-week coroutine.
    /// </summary>
    private bool m_isFinishRefresh = false;
    /// <summary>
    /// Set by Initialize and by both reply handlers so the next Update rebuilds the entries and the
    /// list exactly once.
    /// </summary>
    private bool m_isNeedRefresh = false;
    /// <summary>
    /// Window into the combined list (ranked entries, then outside entries): slot i shows entry
    /// m_displayStartIndex + i for each i below m_displayCount.
    /// </summary>
    private int m_displayStartIndex = 0;
    private int m_displayCount = 0;
    private bool m_isRegistedEvent = false;
    /// <summary>
    /// Blocks further more-row requests between BeginRequestRankingList and the reply.
    /// </summary>
    private bool m_isLoading = false;
    /// <summary>
    /// Picks the previous week's entries in UpdateRankItems and the title in the reply handler;
    /// Refresh() without an argument reuses it.
    /// </summary>
    private bool m_weekBefore = false;
    /// <summary>
    /// Raised before the player state request in the prize flow and lowered by its reply handlers;
    /// the coroutine waits on it.
    /// </summary>
    private bool m_isSendServer = false;
    /// <summary>
    /// True while one of the scripted dialog coroutines drives the screen, false once it hands the
    /// panel buttons back.
    /// </summary>
    private bool m_isAutoEvent = false;

    public static void Refresh()
    {
        // Repeats the last request kind, current or previous week, starting again from the first
        // page.
        Refresh(s_instance.m_weekBefore);
    }

    public static void Refresh(bool weekBefore)
    {
        // Drops all loaded data and hides every row, then requests the first page; nothing is
        // drawn until a reply flags a rebuild for Update.
        if (null != s_instance)
        {
            s_instance.Clear();
            s_instance.BeginRequestRankingList(weekBefore);
        }
    }

    public static bool IsFinishRefresh()
    {
        // With no instance the refresh counts as finished, so a caller polling this does not wait
        // for a screen that does not exist.
        if (null != s_instance)
        {
            return s_instance.m_isFinishRefresh;
        }
        return true;
    }

    public void Initialize()
    {
        // Later calls return at once, so the pool and collections are built only on the first
        // call.
        if (m_isInitialized)
        {
            return;
        }

        s_instance = this;

        m_parentGuiTrigger = Utils.FindBehaviourInTree<GuiTrigger>(this, m_parentGuiTrigger);

        m_displayGrid = Utils.FindBehaviourInTree<UIGrid>(this, m_displayGrid);

        RegisterInterestEvent();

        // Edge hits of the draggable camera move the visible window through Trigger_ReachListEdge.
        m_draggableCamera.reachEdgeEvent = Trigger_ReachListEdge;   

        // Room for 1000 entries avoids early regrowth; the lists still grow past it as pages
        // arrive.
        int initialCapacity = 1000;
        m_serverEntries = new List<RankItem>(initialCapacity);
        m_serverOutsideEntries = new List<RankItem>(initialCapacity);
        m_registDic = new Dictionary<string, RankItem>(initialCapacity);

        m_displayEntries = new List<DisplayRankEntry>(NumListItem);
        // Builds the fixed pool of list items once; later code only hides, fills and reorders
        // these, never creates or destroys rows.
        for (int i = 0; i < NumListItem; ++i)
        {
            GameObject listItem = NGUITools.AddChild(gameObject, m_entryTemplate.gameObject);
            listItem.GetComponent<UIDragCamera>().draggableCamera = m_draggableCamera;
            // Zero-padded names such as item_000009 and item_000010 sort by name in the same order
            // as their index, which keeps the sorted grid in slot order.
            listItem.name = string.Format("item_{0:D6}", i);
            listItem.SetActive(false);

            DisplayRankEntry display = new DisplayRankEntry();
            display.m_listItem = listItem;
            m_displayEntries.Add(display);
        }

        // Marks the data as finished and asks the first Update to build the list from whatever
        // ServerInterface already holds, without a new request.
        m_isFinishRefresh = true;
        m_isNeedRefresh = true;
        m_displayStartIndex = 0;
        m_displayCount = 0;
        m_stillReadRank = true;
        m_stillReadFriend = true;

        m_cameraInitPos = m_draggableCamera.transform.localPosition;

        m_draggableCameraHit = m_draggableCamera.GetComponent<Belletra.UIDraggableCameraHit>();

        m_isInitialized = true;
    }

    //================================================================================
    // ListItems
    //================================================================================
    private void RelocationListItem()
    {
        // Every slot is cleared and refilled from the window: ranked entries first, outside
        // entries only once m_stillReadRank is false, then one more row after the last shown entry
        // while more data may come. Example: 10 ranked entries, ranking still reading, start 0 and
        // count 30: slots 0 to 9 show ranks, slot 10 becomes the more row, the other 20 stay
        // hidden, and activeCount is 11.
        m_displayMoreIndex = -1;

        bool more = m_stillReadRank || m_stillReadFriend;
        bool isLast = false;
        int activeCount = 0;
        for (int displayIndex = 0; displayIndex < NumListItem; ++displayIndex)
        {
            DisplayRankEntry displayEntry = m_displayEntries[displayIndex];
            displayEntry.m_serverEntry = null;
            displayEntry.m_listItem.SetActive(false);
            if (displayIndex < m_displayCount)
            {
                int entryIndex = displayIndex + m_displayStartIndex;
                if (entryIndex < m_serverEntries.Count)
                {
                    // isLast remembers whether the slot just filled held the last loaded entry of
                    // its list, so the next empty slot can take the more row.
                    isLast = (more && entryIndex == m_serverEntries.Count-1);
                    displayEntry.m_serverEntry = m_serverEntries[entryIndex];
                    SetupDisplayEntry(displayEntry.m_listItem, displayEntry.m_serverEntry);
                    activeCount++;
                }
                else
                {
                    int outsideEntryIndex = entryIndex - m_serverEntries.Count;
                    // Outside entries stay hidden while ranking pages remain, so unranked rows
                    // never appear between ranked pages.
                    if (!m_stillReadRank
                    && outsideEntryIndex < m_serverOutsideEntries.Count)
                    {
                        isLast = (more && outsideEntryIndex == m_serverOutsideEntries.Count - 1);
                        displayEntry.m_serverEntry = m_serverOutsideEntries[outsideEntryIndex];
                        SetupDisplayEntry(displayEntry.m_listItem, displayEntry.m_serverEntry);
                        activeCount++;
                    }
                    else
                    {
                        // Only the first empty slot directly after the last loaded entry becomes
                        // the more row; clearing isLast keeps later slots hidden.
                        if (more && isLast)
                        {
                            isLast = false;
                            m_displayMoreIndex = displayIndex;
                            SetupMore(displayEntry.m_listItem);
                            activeCount++;
                        }
                    }
                }
            }
            else
            {
                // Past m_displayCount only a more row can still appear, e.g. slot 30 when a window
                // of 30 ends exactly on the last loaded entry, which is why the pool has one slot
                // more than a window.
                if (more && isLast)
                {
                    isLast = false;
                    m_displayMoreIndex = displayIndex;
                    SetupMore(displayEntry.m_listItem);
                    activeCount++;
                }
            }
            m_displayEntries[displayIndex] = displayEntry;
        }

        m_displayGrid.sorted = true;
        m_displayGrid.Reposition();
        m_draggableCamera.UpdateWidgetBounds();

        // ドラッグを切るか確認.
        bool stopDrag = false;
        // Six or fewer active rows need no scrolling, so the camera snaps back and every drag
        // forwarder in the children is turned off; with more rows they are turned back on.
        if (activeCount <= NumDisplayEntry)
        {
            ResetDragCamera();
            stopDrag = true;
        }

        // ドラッグを切るかどうか確認.

        foreach (var dragCamera in gameObject.GetComponentsInChildren<UIDragCamera>())
        {
            dragCamera.enabled = (!stopDrag);
        }

        // Raised after every relocation so other listeners can react to the new row layout.
        EventDispatch.GenerateEvent("OnUpdateContent");
    }

    private void UpdateListItem()
    {
        // Runs on each frame without a pending rebuild: only shown info rows whose y position
        // passes IsHitY and whose avatar texture is still null get another LoadPlayerImage call.
        for (int displayIndex = 0; displayIndex < NumListItem; ++displayIndex)
        {
            DisplayRankEntry displayEntry = m_displayEntries[displayIndex];
            if (displayEntry.m_listItem.activeSelf == false)
            {
                continue;
            }

            LeaderboardListItemProperties properties = displayEntry.m_listItem.GetComponent<LeaderboardListItemProperties>();
            if (properties.InfoObj.activeSelf)
            {
                // 表示項目のイメージがまだ読まれていないならロードを呼ぶ.
                bool isHit = m_draggableCameraHit.IsHitY(properties.gameObject.transform.position.y);
                if (isHit && null == properties.AvatarTexture.mainTexture)
                {
                    LoadPlayerImage(properties, displayEntry.m_serverEntry);
                }
            }
        }
    }

    /// <summary>
    /// Fills one pooled row for an entry and activates it, then starts the avatar load; the reward
    /// and avatar textures arrive asynchronously.
    /// </summary>
    private void SetupDisplayEntry(GameObject listItem, RankItem serverEntry)
    {
        //---------------------------
        LeaderboardListItemProperties properties = listItem.GetComponent<LeaderboardListItemProperties>();

        int rank = serverEntry.m_rank;
        int incentiveId = serverEntry.m_itemId;
        int incentiveNum = serverEntry.m_itemNum;

        //---------------------------
        listItem.SetActive(true);
        properties.InfoObj.SetActive(true);
        properties.MoreObj.SetActive(false);

        //---------------------------
        properties.RankLabel.text = ((3 < rank) ? rank.ToString() : string.Empty);
        // The custom format "#,#" prints an empty string for zero, so zero is written out
        // directly; other scores get group separators, e.g. 1234567 becomes 1,234,567 in an
        // English culture.
        properties.ScoreLabel.text = ((0 != serverEntry.m_score) ? serverEntry.m_score.ToString("#,#") : "0");
        properties.NameLabel.text = serverEntry.m_name;
        
        // Ranks 1 to 3 show the icon_rank_N sprite with an empty number label, ranks above 3 show
        // the number without a sprite, and zero or negative ranks show neither.
        properties.RankSprite.spriteName = ((0 < rank && 3 >= rank) ? string.Format("icon_rank_{0}", rank) : string.Empty);
        properties.RankSprite.active = 0 < rank && !(3 < rank);

        // A positive item id marks a rank prize: count label, texture and panel become visible,
        // and the texture is filled in when DLCManager finishes; the error callback does nothing,
        // leaving whatever texture the pooled row had.
        bool isReward = (0 < incentiveId);
        properties.RewardLabel.text = (isReward ? incentiveNum.ToString() : string.Empty);
        properties.RewardLabel.active = isReward;
        if (isReward)
        {
            DLCManager.Instance.Load(incentiveId, result =>
            {
                Texture dlcManagerTexture = result.Texture;
                properties.RewardTexture.mainTexture = dlcManagerTexture;
            }, _ => { });
        }
        properties.RewardTexture.active = isReward;

        properties.RewardPanel.active = isReward;

        //---------------------------
        if (serverEntry.m_id == ServerInterface.MyLeaderboardEntry.m_hspId)
        {
            // The local player's own row never offers energy actions; its panel style follows the
            // rank: -1 unranked, 1 first place, any other value highlighted.
            properties.SendEnergyBtn.SetActiveRecursively(false);
            properties.EnergySentIcon.SetActiveRecursively(false);
            properties.RequestEnergyBtn.SetActiveRecursively(false);
            properties.ComeBackIcon.SetActiveRecursively(false);

            if (-1 == rank)
            {
                properties.SetPanelType(LeaderboardListItemProperties.PanelType.PlayerUnranked);
            }
            else if (1 == rank)
            {
                properties.SetPanelType(LeaderboardListItemProperties.PanelType.PlayerFirstPlace);
            }
            else
            {
                properties.SetPanelType(LeaderboardListItemProperties.PanelType.PlayerHilite);
            }
        }
        else
        {
            // Other players show either the send button or the sent icon, never both, plus the
            // comeback icon from the entry's flag; the request button stays hidden.
            properties.SendEnergyBtn.SetActiveRecursively(!serverEntry.m_energySent);
            properties.EnergySentIcon.SetActiveRecursively(serverEntry.m_energySent);
            properties.RequestEnergyBtn.SetActiveRecursively(false);
            properties.ComeBackIcon.SetActiveRecursively(serverEntry.m_comeback);

            properties.SetPanelType(LeaderboardListItemProperties.PanelType.Default);
        }

        LoadPlayerImage(properties, serverEntry);
    }

    /// <summary>
    /// Turns a pooled row into the more row with its label visible and its throbber hidden;
    /// Trigger_OnMoreLoadListItemAction swaps the two while a request runs.
    /// </summary>
    private void SetupMore(GameObject listItem)
    {
        //---------------------------
        LeaderboardListItemProperties properties = listItem.GetComponent<LeaderboardListItemProperties>();

        //---------------------------
        listItem.SetActive(true);
        properties.InfoObj.SetActive(false);
        properties.MoreObj.SetActive(true);
        properties.MoreLabel.enabled = true;
        properties.ThrobberObj.SetActive(false);
    }

    private void LoadPlayerImage(LeaderboardListItemProperties properties, RankItem serverEntry)
    {
        // The default avatar shows at once, so a row never keeps another player's picture while
        // the real image loads.
        properties.AvatarTexture.mainTexture = PlayerImageManager.Instance.DefaultTexture;

        PlayerImageManager.Instance.Load(serverEntry.m_id,
                                         serverEntry.m_imageUrl,
                                         (url, tex) =>
                                         {
                                             if (null == tex)
                                             {
                                                 return;
                                             }
                                             if (null == properties)
                                             {
                                                 return;
                                             }
                                             if (null == properties.AvatarTexture)
                                             {
                                                 return;
                                             }
                                             DisplayRankEntry currentEntry;
                                             // Pooled rows are reused whenever the window moves,
                                             // so a late texture is applied only if this row still
                                             // shows an entry with the same image URL; otherwise
                                             // it would land on another player's row.
                                             if (!FindEntryFromDisplayList(properties.gameObject, out currentEntry)
                                                 || null == currentEntry.m_serverEntry
                                                 || url != currentEntry.m_serverEntry.m_imageUrl)
                                             {
                                                 return;
                                             }

                                             properties.AvatarTexture.mainTexture = tex;
                                         });
    }

    private void Update()
    {
        // A pending rebuild merges ServerInterface data into the entry lists, lays out 30 entries
        // from the current start index (0 after Clear) and resets the camera; otherwise only lazy
        // avatar loading runs.
        if (m_isNeedRefresh)
        {
            m_isNeedRefresh = false;
            
            UpdateRankItems();

            m_displayCount = NumDisplayListEntry;
            RelocationListItem();
            m_draggableCamera.Reset();
        }
        else
        {
            UpdateListItem();
        }
    }

    private void OnEnable()
    {
        // The more-row event is registered only while the screen is enabled and unregistered again
        // in OnDisable.
        EventDispatch.RegisterInterest("OnMoreLoadListItemAction", this);
        UpdateInbox();
        UpdateInviteIncentive();

        // The list is laid out from the current data before any scripted flow starts: a first
        // visit runs the nickname and tutorial flow, otherwise a previous-week view runs its prize
        // flow.
        RelocationListItem();

        if (IsFirst())
        {
            StartCoroutine(Coroutine_BeginFirst());
        }
        else if (!IsDoneTutorial())
        {
            StartCoroutine(Coroutine_BeginTutorial());
        }
        else
        {
            if (m_weekBefore)
            {
                StartCoroutine(Coroutine_PreviousRankingWinning());
            }
        }
    }

    private void OnDisable()
    {
        EventDispatch.UnregisterInterest("OnMoreLoadListItemAction", this);
        // Scrolls back to the start and stops edge watching so a hidden list cannot trigger window
        // moves.
        ResetDragCamera();
    }

    //================================================================================
    // SettingData
    //================================================================================
    private void Clear()
    {
        // Hides every pooled row and empties the entry data, then resets offsets, window and read
        // flags to the first-page state; m_isNeedRefresh stays false so nothing is rebuilt until a
        // reply arrives.
        if (null != m_displayEntries)
        {
            for (int i = 0; i < m_displayEntries.Count; ++i)
            {
                DisplayRankEntry displayEntry = m_displayEntries[i];
                displayEntry.m_listItem.SetActive(false);
                displayEntry.m_serverEntry = null;
            }
        }

        if (null != m_serverEntries)
        {
            m_serverEntries.Clear();
        }
        if (null != m_serverOutsideEntries)
        {
            m_serverOutsideEntries.Clear();
        }
        if (null != m_registDic)
        {
            m_registDic.Clear();
        }
        m_stagedDisplayEntry = null;

        m_isFinishRefresh = false;

        m_isNeedRefresh = false;
        m_requestStartOffsetRank = 0;
        m_requestStartOffsetFriend = 0;
        m_displayStartIndex = 0;
        m_displayCount = 0;
        m_displayMoreIndex = -1;
        m_stillReadRank = true;
        m_stillReadFriend = true;
    }

    //================================================================================
    // Method
    //================================================================================
    private void RegisterInterestEvent()
    {
        // The flag keeps a second call from registering each name twice.
        if (false == m_isRegistedEvent)
        {
            for (int i = 0; i < s_InterestEvent.Length; ++i)
            {
                string interest = s_InterestEvent[i];
                EventDispatch.RegisterInterest(interest, this);
            }
            m_isRegistedEvent = true;
        }
    }

    private void UnregisterInterestEvent()
    {
        if (m_isRegistedEvent)
        {
            for (int i = 0; i < s_InterestEvent.Length; ++i)
            {
                string interest = s_InterestEvent[i];
                EventDispatch.UnregisterInterest(interest, this);
            }
            m_isRegistedEvent = false;
        }
    }

    /// <summary>
    /// Adds each id once. The only replacement is an unranked entry (rank 0 or below) upgraded by a
    /// ranked one: a friend first added with rank 0 and later found in a ranking page with rank 12
    /// moves from m_serverOutsideEntries to m_serverEntries. Any other repeat, including a second
    /// ranked copy, is dropped.
    /// </summary>
    private void AddEntry(string id, string imageUrl, string name, long score, int rank, int itemId, int itemNum, bool energySent, bool comeback)
    {
        RankItem registEntry = null;
        if (m_registDic.TryGetValue(id, out registEntry))
        {
            if (0 >= registEntry.m_rank && 0 < rank)
            {
                m_registDic.Remove(id);
                m_serverOutsideEntries.Remove(registEntry);
            }
            else
            {
                return;
            }
        }

        RankItem item = new RankItem();
        item.m_id = id;
        item.m_imageUrl = imageUrl;
        item.m_name = name;
        item.m_score = score;
        item.m_rank = rank;
        item.m_itemId = itemId;
        item.m_itemNum = itemNum;
        item.m_energySent = energySent;
        item.m_comeback = comeback;

        m_registDic.Add(item.m_id, item);
        // The rank sign alone decides the list; a ranking row with grade 0 or below also lands
        // among the outside entries.
        if (0 < rank)
        {
            m_serverEntries.Add(item);
        }
        else
        {
            m_serverOutsideEntries.Add(item);
        }
    }

    /// <summary>
    /// Merges three sources in a fixed order so AddEntry's first-seen rule keeps ranking data over
    /// friend data: the ranking page, then the local player only if unranked, then friends with no
    /// score, rank or prize.
    /// </summary>
    private void UpdateRankItems()
    {
        ServerLeaderboardEntry myLeaderboardEntry = ServerInterface.MyLeaderboardEntry;

        List<ServerLeaderboardEntry> serverEntries = ServerInterface.LeaderboardEntries;
        // Previous-week mode reads the stored previous ranking instead of the current one; friends
        // come from the same list in both modes.
        if (m_weekBefore)
        {
            serverEntries = ServerInterface.BeforeLeaderboardEntries;
        }
        else
        {
            serverEntries = ServerInterface.LeaderboardEntries;
        }

        List<ServerGameFriendEntry> friendEntries = ServerInterface.LeaderboardFriendEntries;

        // ランキングリスト.
        for (int i = 0, max = serverEntries.Count; i < max; ++i)
        {
            ServerLeaderboardEntry entry = serverEntries[i];
            string id = entry.m_hspId;
            string imageUrl = entry.m_url;
            string name = entry.m_name;
            int score = entry.m_score;
            int rank = entry.m_grade;
            int itemId = entry.m_rankIncentiveItemId;
            int itemNum = entry.m_rankIncentiveItemNum;

            // The local player never counts as energy-sent; other players take the server flag.
            bool energySent = (myLeaderboardEntry.m_hspId != id) ? entry.IsSentEnergy() : false;
            bool comeback = entry.IsComeback();

            AddEntry(id, imageUrl, name, score, rank, itemId, itemNum, energySent, comeback);
        }

        // 自分の情報.
        if (0 >= myLeaderboardEntry.m_grade)
        {
            // Only a local grade of 0 or below is added here, and such a row goes among the
            // outside entries with the energy and comeback flags forced off.
            string id = myLeaderboardEntry.m_hspId;
            string imageUrl = myLeaderboardEntry.m_url;
            string name = myLeaderboardEntry.m_name;
            int score = myLeaderboardEntry.m_score;
            int rank = myLeaderboardEntry.m_grade;
            int itemId = myLeaderboardEntry.m_rankIncentiveItemId;
            int itemNum = myLeaderboardEntry.m_rankIncentiveItemNum;

            bool energySent = false;        // (自分はアンチェックで可).
            bool comeback = false;          // カムバック状態は自分に表示されない.

            AddEntry(id, imageUrl, name, score, rank, itemId, itemNum, energySent, comeback);
        }

        // フレンドランキング.
        for (int i = 0, max = friendEntries.Count; i < max; ++i)
        {
            ServerGameFriendEntry entry = friendEntries[i];
            string id = entry.m_hspId;
            string imageUrl = entry.m_url;
            string name = entry.m_name;
            // Friends carry no score, rank or prize, so friends already present from the ranking
            // are skipped by AddEntry and the rest become outside entries.
            int score = 0;
            int rank = 0;
            int itemId = 0;
            int itemNum = 0;

            // Friend rows take their sent state from IsRequestedEnergy rather than IsSentEnergy.
            bool energySent = (myLeaderboardEntry.m_hspId != id) ? entry.IsRequestedEnergy() : false;
            bool comeback = entry.IsComeback();

            AddEntry(id, imageUrl, name, score, rank, itemId, itemNum, energySent, comeback);
        }
    }

    private void UpdateInbox()
    {
        int numUnreadMessages = ServerInterface.PlayerState.m_numUnreadMessages;
        // The badge hides at zero unread messages; otherwise its first child label shows the
        // count.
        if (0 == numUnreadMessages)
        {
            m_messageBadge.SetActiveRecursively(false);
        }
        else
        {
            m_messageBadge.SetActiveRecursively(true);
            UILabel countLabel = m_messageBadge.GetComponentInChildren<UILabel>();
            countLabel.text = numUnreadMessages.ToString();
        }
    }

    private void UpdateInviteIncentive()
    {
        // Each invite widget is optional and skipped when unassigned. The message passes the
        // item's name and count as format arguments to the localized FRIEND_ADD_REWARD text, the
        // count label is hidden, and the texture stays hidden until its load succeeds.
        int itemId = ServerInterface.SettingState.m_invitBaseIncentive.m_itemId;
        int itemNum = ServerInterface.SettingState.m_invitBaseIncentive.m_num;

        if (null != m_inviteMsgLabel)
        {
            string itemName = DataMediator.GetNameById(itemId);
            string reward = LanguageStrings.First.GetString("FRIEND_ADD_REWARD");
            reward = string.Format(reward, itemName, itemNum);
            m_inviteMsgLabel.text = reward;
        }

        if (null != m_inviteNumLabel)
        {
            m_inviteNumLabel.enabled = false;
        }

        if (null != m_inviteTexture)
        {
            m_inviteTexture.enabled = false;
            DLCManager.LoadWithRefCnt(itemId, 
                result =>
                {
                    m_inviteTexture.mainTexture = result.Texture;
                    m_inviteTexture.enabled = true;
                }, 
                _ => { });
        }
    }

    private void BeginRequestRankingList(bool weekBefore)
    {
        // Requests up to 30 ranking and 30 friend entries from the stored offsets; the reply
        // handlers clear m_isLoading and queue the rebuild.
        m_isLoading = true;
        m_weekBefore = weekBefore;

        EventDispatch.GenerateEvent("ServerGetLeaderboardEntries",
                                    m_requestStartOffsetRank,
                                    NumDisplayListEntry,
                                    m_requestStartOffsetFriend,
                                    NumDisplayListEntry,
                                    m_weekBefore);
    }

    private void ResetDragCamera()
    {
        // Returns the camera to its saved start position and stops edge watching;
        // Event_OnGuiTransition turns watching back on when a transition ends.
        m_draggableCamera.transform.localPosition = m_cameraInitPos;
        m_draggableCamera.watchReachEdge = false;
    }

    private bool FindEntryFromDisplayList(GameObject item, out DisplayRankEntry retEntry)
    {
        // Linear search over the 31 pooled rows by list item; a miss returns false with a fresh
        // entry whose m_serverEntry is null, so callers can read it without a null check.
        foreach (var entry in m_displayEntries)
        {
            if (entry.m_listItem == item)
            {
                retEntry = entry;
                return true;
            }
        }
        retEntry = new DisplayRankEntry();
        return false;
    }

    private bool IsFirst()
    {
        // True until tutorial _10 has been marked done.
        return !(MenuTutorialSystem.Instance.IsDone(Constants.Tutorial.emId._10));
    }

    private bool IsDoneTutorial()
    {
        return (MenuTutorialSystem.Instance.IsDone(Constants.Tutorial.emId._10));
    }

    //================================================================================
    // NGUI
    //================================================================================
    public void Trigger_SendEnergy(GameObject listItem)
    {
        // Called with the tapped row; stages it and hides both the button and the sent icon while
        // the confirm dialog is open. OK leads to the OK handler, back and close both lead to the
        // cancel handler.
        DisplayRankEntry retEntry;
        if (FindEntryFromDisplayList(listItem, out retEntry))
        {
            m_stagedDisplayEntry = retEntry;
            LeaderboardListItemProperties properties = m_stagedDisplayEntry.m_listItem.GetComponent<LeaderboardListItemProperties>();
            properties.SendEnergyBtn.SetActiveRecursively(false);
            properties.EnergySentIcon.SetActiveRecursively(false);

            // メッセージ確認ダイアログを表示.
            string message = LanguageStrings.First.GetString("DIALOG_FRIEND_MESSAGE_CONFIRM_SEND_BODY");
            PopupMessage dialog = PopupBase.Create<PopupMessage>(DialogStack.Type.MessagePopup);
            dialog.SetAcceptCancelContent(message);
            dialog.TriggerOkButton = Event_FriendsMessageConfirmSendEnergyOK;
            dialog.TriggerBackButton = dialog.TriggerCloseButton = Event_FriendsMessageConfirmSendEnergyCancel;
        }
    }

    /// <summary>The more row (LeaderboardMoreListItemProperties) raises this.</summary>
    private void Event_OnMoreLoadListItemAction()
    {
        Trigger_OnMoreLoadListItemAction();
    }

    public void Trigger_OnMoreLoadListItemAction()
    {
        // Ignored while a request is in flight. The row at m_displayMoreIndex swaps its label for
        // the throbber and the next page is requested from the last reply's offsets; the rebuild
        // runs SetupMore again, which restores the label.
        if (false == m_isLoading)
        {
            LeaderboardListItemProperties properties = m_displayEntries[m_displayMoreIndex].m_listItem.GetComponent<LeaderboardListItemProperties>();
            properties.MoreLabel.enabled = false;
            properties.ThrobberObj.SetActive(true);

            BeginRequestRankingList(m_weekBefore);
        }
    }

    /// <summary>
    /// Moves the window so it keeps six rows of overlap with the old one, since NumDisplayEntry
    /// rows fit on screen, then relocates every row.
    /// </summary>
    private void Trigger_ReachListEdge(UIDraggableCamera.emReachType reachType)
    {
        // Outside entries count toward the end of the list only after all ranking pages are read,
        // matching what RelocationListItem shows.
        int max = m_stillReadRank ? m_serverEntries.Count : (m_serverEntries.Count + m_serverOutsideEntries.Count);
        // A more row occupies one slot past the entries, so the bottom step moves one further.
        int addCount = (0 <= m_displayMoreIndex) ? 1 : 0;

        int startIndex = 0;
        int displayCount = 0;

        if (UIDraggableCamera.emReachType.Top == reachType)
        {
            // 次のスタートはビューの2ページ分行く.
            startIndex = m_displayStartIndex - NumDisplayListEntry + NumDisplayEntry;
            // From start 40 this gives start 16 and count 30, so the new window ends at entry 45,
            // the last of the six rows visible at the old top; from start 10 the start is clamped
            // to 0 with count 16.
            displayCount = m_displayStartIndex - startIndex + NumDisplayEntry;
            if (0 > startIndex)
            {
                displayCount = NumDisplayListEntry + startIndex;
                startIndex = 0;
            }
        }
        else if (UIDraggableCamera.emReachType.Bottom == reachType)
        {
            // 次のスタートはビューの2ページ分行く.
            startIndex = m_displayStartIndex + (NumDisplayListEntry - NumDisplayEntry) + addCount;
            // From start 0 with no more row this gives start 24 and count 30; with only 28
            // entries, 4 would remain past 24, so the start moves back to 22 and the count drops
            // to 6.
            displayCount = startIndex - m_displayStartIndex + NumDisplayEntry;

            if (NumDisplayEntry > (max - (startIndex)))
            {
                startIndex -= NumDisplayEntry - (max - startIndex);
                displayCount = NumDisplayEntry;
            }
        }

        // The window moves only when the start changes and stays inside 0 to max - 1; loopY is set
        // true on a move and false otherwise.
        if ((m_displayStartIndex != startIndex) && (0 <= startIndex) && (max > startIndex))
        {
            m_displayStartIndex = startIndex;
            m_displayCount = displayCount;

            RelocationListItem();

            m_draggableCamera.loopY = true;
        }
        else
        {
            m_draggableCamera.loopY = false;
        }
    }

    private void Event_FriendsMessageConfirmSendEnergyOK()
    {
        // The staged RankItem is marked sent before the server call; AddEntry keeps that same
        // object across later rebuilds, so the row stays in the sent state until Clear.
        LeaderboardListItemProperties properties = m_stagedDisplayEntry.m_listItem.GetComponent<LeaderboardListItemProperties>();
        properties.SendEnergyBtn.SetActiveRecursively(false);
        properties.EnergySentIcon.SetActiveRecursively(true);

        RankItem entry = m_stagedDisplayEntry.m_serverEntry;
        entry.m_energySent = true;

        EventDispatch.GenerateEvent("ServerSendMessage", entry.m_id, ServerMessageEntry.MessageType.SendEnergy, entry.m_comeback, SettingParam.Instance.talkFlag);

        m_stagedDisplayEntry = null;
    }

    private void Event_FriendsMessageConfirmSendEnergyCancel()
    {
        // Cancel restores the send button the confirm dialog had hidden and drops the staged row.
        LeaderboardListItemProperties properties = m_stagedDisplayEntry.m_listItem.GetComponent<LeaderboardListItemProperties>();
        properties.SendEnergyBtn.SetActiveRecursively(true);
        properties.EnergySentIcon.SetActiveRecursively(false);

        m_stagedDisplayEntry = null;
    }

    //================================================================================
    // Event
    //================================================================================
    private void Event_ServerGetLeaderboardEntries_Succeeded(
        ServerLeaderboardEntry myLeaderboardEntry, 
        List<ServerLeaderboardEntry> leaderboardList, 
        List<ServerGameFriendEntry> friendList, 
        int lastOffset, 
        int friendLastOffset)
    {
        // Only flags and paging state change here; the rows are read from ServerInterface by
        // UpdateRankItems on the next Update.
        m_isFinishRefresh = true;
        m_isNeedRefresh = true;
        m_isLoading = false;

        string rankingName = string.Empty;
        if(m_weekBefore)
        {
            rankingName = LanguageStrings.First.GetString("RANKING_WEEKLY_RANKING_BEFORE");
        }
        else
        {
            rankingName = LanguageStrings.First.GetString("RANKING_WEEKLY_RANKING");
        }

        m_titleLabel.text = rankingName;

        // A nonnegative last offset means the source has more: e.g. lastOffset 29 makes the next
        // ranking request start at 30. A negative one marks the source exhausted with offset -1.
        if (0 <= lastOffset)
        {
            m_stillReadRank = true;
            m_requestStartOffsetRank = lastOffset + 1;
        }
        else
        {
            m_stillReadRank = false;
            m_requestStartOffsetRank = -1;
        }

        if (0 <= friendLastOffset)
        {
            m_stillReadFriend = true;
            m_requestStartOffsetFriend = friendLastOffset + 1;
        }
        else
        {
            m_stillReadFriend = false;
            m_requestStartOffsetFriend = -1;
        }
    }

    private void Event_ServerGetLeaderboardEntries_Failed(ServerInterface.StatusCode statusCode)
    {
        // A failure still finishes the refresh and queues a rebuild from whatever ServerInterface
        // holds, which unblocks the more row and any coroutine waiting on IsFinishRefresh.
        m_isFinishRefresh = true;
        m_isNeedRefresh = true;
        m_isLoading = false;
    }

    private void Event_ServerSendMessage_Succeeded(ServerPlayerState playerState, List<ServerPresentState> presentList)
    {
        // Each present returned with the send reply gets its own popup, one after another.
        StartCoroutine(Coroutine_ConfirmAcquiredIncentives(presentList));
    }

    private void Event_ServerSendMessage_Failed(ServerInterface.StatusCode statusCode)
    {
    }

    private void Event_OnGuiTransition(bool started)
    {
        // ダイアログの間はドラッグ連動しないようにしとく.
        if (started)
        {
            m_draggableCamera.watchReachEdge = false;
        }
        else
        {
            // The end of any transition turns watching back on, which also undoes the switch-off
            // from ResetDragCamera.
            m_draggableCamera.watchReachEdge = true;
        }
    }

    private System.Collections.IEnumerator Coroutine_BeginFirst()
    {
        // First-visit flow with panel buttons off: a nickname message for non-guest players, then
        // the tutorial, the previous-week flow, or a return of the buttons.
        m_isAutoEvent = true;

        m_parentGuiTrigger.SetActivePanelButtons(false);

        float beginWaitTime = Time.realtimeSinceStartup;

        // The elapsed time is read right after the start time, so this check passes and the flow
        // waits exactly one frame.
        if (Time.realtimeSinceStartup - beginWaitTime < DialogWaitTime)
        {
            yield return null;
        }

        if (false == SocialPlatform.IsGuest)
        {
            string message = LanguageStrings.First.GetString("DIALOG_NICKNAME");
            PopupMessage dialog = PopupBase.Create<PopupMessage>(DialogStack.Type.MessagePopup);
            dialog.SetContent(message, true, false, false, false, false);
            var nodeGuiTrigger = DialogStack.GetDialogTrigger(DialogStack.Type.MessagePopup);
            // Waits until the message popup's trigger idles, that is until the nickname dialog has
            // closed.
            do
            {
                yield return null;
            }
            while (!nodeGuiTrigger.Idling);
        }

        if (!IsDoneTutorial())
        {
            StartCoroutine(Coroutine_BeginTutorial());
        }
        else
        {
            if (m_weekBefore)
            {
                StartCoroutine(Coroutine_PreviousRankingWinning());
            }
            else
            {
                m_isAutoEvent = false;
                m_parentGuiTrigger.SetActivePanelButtons(true);
            }
        }
    }

    private System.Collections.IEnumerator Coroutine_BeginTutorial()
    {
        // Starts tutorial _10 and waits until the tutorial dialog trigger idles, then hands on to
        // the previous-week flow or gives the buttons back.
        m_isAutoEvent = true;

        m_parentGuiTrigger.SetActivePanelButtons(false);

        float beginWaitTime = Time.realtimeSinceStartup;

        if (Time.realtimeSinceStartup - beginWaitTime < DialogWaitTime)
        {
            yield return null;
        }

        MenuTutorialSystem.Instance.StartTutorial(Constants.Tutorial.emId._10, null);

        var transGuiTrigger = DialogStack.GetDialogTrigger(DialogStack.Type.MenuTutorial);
        do
        {
            yield return null;
        }
        while (!transGuiTrigger.Idling);

        if (m_weekBefore)
        {
            StartCoroutine(Coroutine_PreviousRankingWinning());
        }
        else
        {
            m_isAutoEvent = false;
            m_parentGuiTrigger.SetActivePanelButtons(true);
        }
    }

    private System.Collections.IEnumerator Coroutine_ConfirmAcquiredIncentives(List<ServerPresentState> presentList)
    {
        // Shows popups strictly one at a time in list order; an empty list ends after one frame.
        yield return null;

        GuiTrigger transGuiTrigger = null;
        int numPresent = presentList.Count;
        for (int i = 0; i < numPresent; ++i)
        {
            // Each round waits at least a frame and, from the second present on, until the
            // previous popup's trigger idles.
            do
            {
                yield return null;
            }
            while (null != transGuiTrigger && !transGuiTrigger.Idling);
            transGuiTrigger = null;

            bool doneChecked = false;

            int itemId = presentList[i].m_itemId;

            // Items of the Chao id type get a Chao popup with m_additionalInfo2 as the level;
            // every other item gets a reward popup with its count.
            if (Constants.Type.ChaoIDStart == Constants.GetIdType(itemId))
            {
                int level = presentList[i].m_additionalInfo2;
                PopupChao dialog = PopupBase.Create<PopupChao>(DialogStack.Type.ChaoPopup);
                dialog.SetContentByLevel(itemId, level, false);
                dialog.SetButtonType(PopupChao.emOkButtonType.LeaderOrSub);
                // Any of the popup's buttons sets doneChecked, which ends the wait below for this
                // present.
                dialog.TriggerBackButton = dialog.TriggerCloseButton = dialog.TriggerSubButton = dialog.TriggerLeaderButton = () => { doneChecked = true; };
                transGuiTrigger = DialogStack.GetDialogTrigger(DialogStack.Type.ChaoPopup);
            }
            else
            {
                int num = presentList[i].m_num;
                string message = DataMediator.MakeAcquiredMessage(itemId, num);
                PopupReward dialog = PopupBase.Create<PopupReward>(DialogStack.Type.RewardPopup);
                dialog.SetContent(itemId, message, num);
                dialog.TriggerBackButton = dialog.TriggerCloseButton = dialog.TriggerOkButton = () => { doneChecked = true; };
                transGuiTrigger = DialogStack.GetDialogTrigger(DialogStack.Type.RewardPopup);
            }

            do
            {
                yield return null;
            }
            while (!doneChecked);
        }
    }

    private System.Collections.IEnumerator Coroutine_PreviousRankingWinning()
    {
        // Runs after the previous week's list is shown: waits for the parent panel's transition to
        // end, turns the buttons off, waits BeforeRankingTime, then shows a tap-next popup.
        m_isAutoEvent = true;

        ServerLeaderboardEntry leaderboardEntry = ServerInterface.BeforeMyLeaderboardEntry;

        do
        {
            yield return null;
        }
        while (m_parentGuiTrigger.Transition);
        m_parentGuiTrigger.SetActivePanelButtons(false);

        yield return new WaitForSeconds(BeforeRankingTime);

        PopupBase.Create<PopupTapNext>(DialogStack.Type.TapNext, false);

        var transGuiTrigger = DialogStack.GetDialogTrigger(DialogStack.Type.TapNext);

        do
        {
            yield return null;
        }
        while (!transGuiTrigger.Idling);

        // The prize popup appears only for a nonzero grade of at most 3 with a nonzero prize item
        // id and a positive count; otherwise the flow goes straight to the reset message.
        bool isRankIn = (0 != leaderboardEntry.m_grade) && (3 >= leaderboardEntry.m_grade)
            && (0 != leaderboardEntry.m_rankIncentiveItemId) && (0 < leaderboardEntry.m_rankIncentiveItemNum);
        
        if (isRankIn)
        {
            // The player state is requested along with the prize popup; the flow waits for both
            // the popup to close and that reply before going on. A refusal the screen answers also
            // ends the wait; for the other failures the error watcher sends the request again.
            m_isSendServer = true;
            EventDispatch.GenerateEvent("ServerRetrievePlayerState");

            PopupRanking dialog = PopupBase.Create<PopupRanking>(DialogStack.Type.RankingPopup);
            dialog.SetContent(leaderboardEntry);

            transGuiTrigger = DialogStack.GetDialogTrigger(DialogStack.Type.RankingPopup);

            do
            {
                yield return null;
            }
            while (!transGuiTrigger.Idling);

            while (m_isSendServer)
            {
                yield return null;
            }
        }

        // As in the other flows, this check passes at once and adds one frame before the reset
        // message.
        float beginWaitTime = Time.realtimeSinceStartup;

        if (Time.realtimeSinceStartup - beginWaitTime < DialogWaitTime)
        {
            yield return null;
        }

        {
            string message = LanguageStrings.First.GetString("RANKING_RESET");
            PopupMessage dialog = PopupBase.Create<PopupMessage>(DialogStack.Type.MessagePopup);
            dialog.SetContent(message, true, false, false, false, false);
            transGuiTrigger = DialogStack.GetDialogTrigger(DialogStack.Type.MessagePopup);
            do
            {
                yield return null;
            }
            while (!transGuiTrigger.Idling);
        }

        // After the reset message the stored previous rank is cleared, the screen switches to the
        // current week and refetches from the first page; the buttons return only after that
        // refresh has a reply.
        ServerInterface.SettingState.ClearBeforeRank();

        m_weekBefore = false;
        MenuLeaderboard.Refresh(false);

        do
        {
            yield return null;
        }
        while (!IsFinishRefresh());

        m_isAutoEvent = false;
        m_parentGuiTrigger.SetActivePanelButtons(true);
    }

    private void Event_ServerRetrievePlayerState_Succeeded(ServerPlayerState playerState)
    {
        // A successful player state reply ends the prize flow's wait.
        m_isSendServer = false;
    }

    private void Event_ServerRetrievePlayerState_Failed(ServerInterface.StatusCode statusCode)
    {
        if (!NetBase.IsUnavailableFailed(statusCode))
        {
            m_isSendServer = false;
        }
    }


    /// <summary>
    /// Set by Initialize; the static Refresh and IsFinishRefresh methods reach the screen through
    /// it.
    /// </summary>
    [SerializeField]
    private static MenuLeaderboard s_instance = null;
}
