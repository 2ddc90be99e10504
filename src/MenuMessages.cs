/*
 * Shows a scrollable list of friend and operator messages and lets the player claim one or all of
 * them through the server. Results arrive as dispatched events. The fetched list is filtered by
 * expiry and de-duplicated into m_entries, and a pool of 31 list items shows a window of up to 30
 * entries starting at m_displayStartIndex. Reaching the top or bottom edge of the drag camera
 * shifts the window. A claim sends ServerUpdateMessage and blocks further claims. A coroutine then
 * shows a result dialog whose close callback removes the claimed entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Belletra;

/// <summary>フレンドメッセージ画面</summary>
public class MenuMessages : MonoBehaviour
{

  //=============================================
  //列挙型
  //=============================================
  private enum emSender
  {
    /// <summary>
    /// Filter for GetNumRemainingMessage: All counts every entry, while Friend and Operator split
    /// entries by IsFriendMessage.
    /// </summary>
    All, 
    Friend,
    Operator,
  }


  //=============================================
  //内部クラス
  //=============================================
  class MessageEntry
  {
    /// <summary>
    /// AddEntryList sets at most one of these. IsFriendMessage treats any entry without a friend
    /// message as an operator message.
    /// </summary>
    public ServerMessageEntry m_friendMessage;
    public ServerOperatorMessageEntry m_operatorMessage;

    public bool m_isValid;


    public MessageEntry()
    {
    }

    public bool IsFriendMessage()
    {
      return (null != m_friendMessage);
    }
  }

  class DisplayMessageEntry
  {
    /// <summary>
    /// Pairs a pooled list item with the entry it currently shows. m_entry is null while the item
    /// is hidden.
    /// </summary>
    public MenuMessages.MessageEntry m_entry;
    public GameObject m_listItem;
  }


  /// <summary>
  /// NumDisplayMessage is the number of rows visible at once and also the overlap kept when paging.
  /// NumDisplayListMessage is the size of the loaded window. NumListItem is the pool size.
  /// </summary>
  const int NumDisplayMessage = 6;
  const int NumDisplayListMessage = 30;
  const int NumListItem = 31;


  //=============================================
  //メンバ変数
  //=============================================
  /// <summary>ドラッグ可能なパネル</summary>
  [SerializeField]
  private UIDraggableCamera m_draggableCamera = null;
  /// <summary>メッセージ表示テンプレート</summary>
  [SerializeField]
  private UIDragPanelContents m_entryTemplate = null;
  /// <summary>デフォルトアバター</summary>
  [SerializeField]
  private Texture2D m_defaultAvatar = null;
  /// <summary>メッセージなしラベル</summary>
  [SerializeField]
  private UILabel m_noMessageLabel = null;
  private UIDraggablePanel m_draggablePanel;
  private UIGrid m_displayGrid;
  /// <summary>
  /// Camera position captured in Initialize. ResetDragCamera restores it.
  /// </summary>
  private Vector3 m_cameraInitPos;
  private Belletra.UIDraggableCameraHit m_draggableCameraHit;

  /// <summary>
  /// m_entries holds every unclaimed, unexpired message. m_displayStartIndex and m_displayCount
  /// select the slice of it that the fixed pool in m_displayEntries shows.
  /// </summary>
  private List<MenuMessages.MessageEntry> m_entries;
  private List<DisplayMessageEntry> m_displayEntries;
  /// <summary>
  /// Set when a single row is claimed, so ShowDialog and the failure handler know which row and
  /// entry the server reply concerns. m_stagedDisplayEntry itself is never cleared, which lets
  /// dialog callbacks still read it after the flag is reset.
  /// </summary>
  private bool m_isExistStagedEntry;
  private MenuMessages.DisplayMessageEntry m_stagedDisplayEntry;
  /// <summary>
  /// Number of messages in the pending claim: 1 for a single row, or the full entry count for
  /// accept-all. ShowDialog compares it with the missing count to tell total failure from partial
  /// failure.
  /// </summary>
  private int m_numPlannedReceiveMessage;
  private int m_displayStartIndex;
  private int m_displayCount;
  /// <summary>
  /// Set by a single-claim dialog's close callback so the next edge event keeps loopY on. Cleared
  /// at the end of Trigger_ReachListEdge and by the result coroutine.
  /// </summary>
  private bool m_removeListItemNow;
  /// <summary>
  /// Guards Initialize, which both Start and OnEnable call, so the pool is built once.
  /// </summary>
  private bool m_inialised;
  /// <summary>
  /// True from sending ServerUpdateMessage until the reply has been handled. Claim inputs are
  /// ignored while it is set.
  /// </summary>
  private bool m_isServerWait;


  private object[] tempParam2 = new object[2];
  /// <summary>
  /// Argument array reused for every ServerUpdateMessage request instead of allocating a new one.
  /// </summary>
  private object[] tempParam4 = new object[4];


  /// <summary>ドラッグ可能なビューを再配置する。</summary>
  private void RelocationListItem()
  {
    // Counts rows actually filled. This can fall below m_displayCount near the end of m_entries.
    int shownCount = 0;
    // 1. 表示している部分のインデックス番号からデータを取ってきて
    //    リストの先頭からその内容を代入
    for (int index=0; index<NumListItem; ++index)
    {
      // Every pooled row is hidden and cleared first, so rows beyond the window or past the end of
      // m_entries stay hidden.
      DisplayMessageEntry displayEntry = this.m_displayEntries[index];
      displayEntry.m_entry = null;
      displayEntry.m_listItem.SetActive(false);

      if (index < this.m_displayCount)
      {
        // Example: with start 24, pool slot 5 shows entry 29.
        int entryIndex = index + this.m_displayStartIndex;
        if (entryIndex < this.m_entries.Count)
        {
          shownCount++;
          displayEntry.m_entry = this.m_entries[entryIndex];
          this.SetupDisplayEntry(displayEntry.m_listItem, displayEntry.m_entry);
        }
      }

      this.m_displayEntries[index] = displayEntry;
    }

    // Sorting relies on the zero-padded names set in Initialize, which keep the grid in pool
    // order.
    this.m_displayGrid.sorted = true;
    this.m_displayGrid.Reposition();

    // ドラッグ範囲を再計算する
    this.m_draggableCamera.UpdateWidgetBounds();


    // カメラをスナップする
    bool isResetDragCamera = false;
    // When six or fewer rows are filled, all of them fit on screen. The camera returns to its
    // start position and dragging is disabled on every row. With more rows, dragging is enabled
    // again.
    if (shownCount <= NumDisplayMessage)
    {
      this.ResetDragCamera();
      isResetDragCamera = true;
    }
    foreach (UIDragCamera dragCamera in this.gameObject.GetComponentsInChildren<UIDragCamera>())
    {
      dragCamera.enabled = !isResetDragCamera;
    }


    // 矢印を制御するためのイベントのトリガ
    EventDispatch.GenerateEvent("OnUpdateContent");


    // メッセージがない場合の文章
    if (null != this.m_noMessageLabel)
    {
      // The label shows only when no row was filled, including when m_entries is empty.
      this.m_noMessageLabel.enabled = (0 >= shownCount);
    }
  }
  private void SetupDisplayEntry(GameObject listItem, MessageEntry entry)
  {
    // リストアイテムのセットアップ
    MessageListItemProperties properties = listItem.GetComponent<MessageListItemProperties>();

    // Claiming hides the receive button, so it is shown again whenever a row is filled. Each
    // branch below then sets the label, icons and sprites for one message type.
    listItem.SetActive(true);
    properties.receiveBtn.SetActiveRecursively(true);

    // 運営のメッセージの場合
    if (!entry.IsFriendMessage())
    {
      properties.messageLabel.text    = entry.m_operatorMessage.m_title;
      properties.operatorSprite.enabled     = true;
      properties.chaoSprite.enabled = false;
      properties.avatarTexture.enabled = false;

      properties.downArrowIcon.SetActive(true);
      properties.rightArrowIcon.SetActive(false);

      properties.energySprite.SetActive(false);
      properties.energyRingSprite.SetActive(false);
      properties.replyEnergySprite.SetActive(false);
      properties.presentSprite.SetActive(true);
      return;
    }

    // フレンドのメッセージの場合
    var friendName = entry.m_friendMessage.m_name;
    // SendMessage is the only friend type with a right arrow and reply icon. The other friend
    // types show the down arrow with an energy, ring or present sprite.
    if (ServerMessageEntry.MessageType.SendMessage == entry.m_friendMessage.m_messageType)
    {
      var messageTitleSend = LanguageStrings.First.GetString("MESSAGE_TITLE_SEND");
      var itemName = LanguageStrings.First.GetString("ITEM_920000");
      properties.messageLabel.text = string.Format(messageTitleSend, friendName, itemName);
      properties.operatorSprite.enabled        = false;
      properties.chaoSprite.enabled      = false;
      properties.avatarTexture.enabled   = true;
      LoadPlayerImage (properties, entry);

      properties.downArrowIcon.SetActive(false);
      properties.rightArrowIcon.SetActive(true);

      properties.energySprite.SetActive (false);
      properties.energyRingSprite.SetActive(false);
      properties.replyEnergySprite.SetActive(true);
      properties.presentSprite.SetActive (false);

      return;
    }

    if (ServerMessageEntry.MessageType.ReturnRequestEnergy == entry.m_friendMessage.m_messageType)
    {
      var messageTitle = LanguageStrings.First.GetString("FRIEND_MESSAGE_ITEM_RECEIVED");
      properties.messageLabel.text = string.Format(messageTitle, friendName);
      properties.operatorSprite.enabled        = false;
      properties.chaoSprite.enabled      = false;
      properties.avatarTexture.enabled   = true;
      LoadPlayerImage (properties, entry);

      properties.downArrowIcon.SetActive(true);
      properties.rightArrowIcon.SetActive(false);

      properties.energySprite.SetActive(true);
      properties.energyRingSprite.SetActive(false);
      properties.replyEnergySprite.SetActive(false);
      properties.presentSprite.SetActive (false);

      return;
    }

    if (ServerMessageEntry.MessageType.SendEnergy == entry.m_friendMessage.m_messageType)
    {
      // A period-incentive energy message uses the ANDSEND string and the ring sprite instead of
      // the plain energy sprite.
      var isPeriodIncentive = entry.m_friendMessage.IsPeriodIncentive();
      var stringKey = isPeriodIncentive ? "FRIEND_MESSAGE_ITEM_RECEIVED_ANDSEND" : "FRIEND_MESSAGE_ITEM_RECEIVED";
      var messageTitle = LanguageStrings.First.GetString(stringKey);
      properties.messageLabel.text = string.Format(messageTitle, friendName);
      properties.operatorSprite.enabled        = false;
      properties.chaoSprite.enabled      = false;
      properties.avatarTexture.enabled   = true;
      LoadPlayerImage (properties, entry);

      properties.downArrowIcon.SetActive(true);
      properties.rightArrowIcon.SetActive(false);

      properties.energySprite.SetActive(!isPeriodIncentive);
      properties.energyRingSprite.SetActive(isPeriodIncentive);
      properties.replyEnergySprite.SetActive(false);
      properties.presentSprite.SetActive (false);

      return;
    }

    if (ServerMessageEntry.MessageType.ReturnSendEnergy == entry.m_friendMessage.m_messageType)
    {
      var messageTitleGet = LanguageStrings.First.GetString("MESSAGE_TITLE_GET");
      // The item name comes from the present state's item id.
      var itemName = Belletra.DataMediator.GetNameById(entry.m_friendMessage.m_presentState.m_itemId);
      properties.messageLabel.text = string.Format(messageTitleGet, friendName, itemName);
      properties.operatorSprite.enabled        = false;
      properties.chaoSprite.enabled      = false;
      properties.avatarTexture.enabled   = true;
      LoadPlayerImage (properties, entry);

      properties.downArrowIcon.SetActive(true);
      properties.rightArrowIcon.SetActive(false);

      properties.energySprite.SetActive(true);
      properties.energyRingSprite.SetActive(false);
      properties.replyEnergySprite.SetActive(false);
      properties.presentSprite.SetActive (false);

      return;
    }

    // A chao rental shows the chao sprite in place of the avatar, so no player image is loaded.
    if (ServerMessageEntry.MessageType.LendChao == entry.m_friendMessage.m_messageType)
    {
      var messageTitleGet = LanguageStrings.First.GetString("MESSAGE_TITLE_RENTAL");
      properties.messageLabel.text = string.Format(messageTitleGet, friendName);
      properties.operatorSprite.enabled        = false;
      properties.chaoSprite.enabled      = true;
      properties.avatarTexture.enabled   = false;

      properties.downArrowIcon.SetActive(true);
      properties.rightArrowIcon.SetActive(false);

      properties.energySprite.SetActive(false);
      properties.energyRingSprite.SetActive(false);
      properties.replyEnergySprite.SetActive(false);
      properties.presentSprite.SetActive (true);

      return;
    }
  }

  private void LoadPlayerImage (MessageListItemProperties properties, MessageEntry entry)
  {
    // The default texture stays visible until the load callback supplies the real image.
    properties.avatarTexture.mainTexture = PlayerImageManager.Instance.DefaultTexture;
    PlayerImageManager.Instance.Load (entry.m_friendMessage.m_fromId, entry.m_friendMessage.m_url, (url, tex) => {
      // A null texture leaves the default in place.
      if (null == tex)
      {
        return;
      }
      if (null == properties)
      {
        return;
      }
      if (null == properties.avatarTexture)
      {
        return;
      }
      // List items are pooled and reassigned. A result for an item no longer showing this entry,
      // or for a URL other than the entry's current one, is dropped so that a late load cannot
      // overwrite another message's avatar.
      DisplayMessageEntry currentDisplayEntry;
      if (!FindEntryFromDisplayList(properties.gameObject, out currentDisplayEntry)
        || currentDisplayEntry.m_entry != entry)
      {
        return;
      }
      if (url != entry.m_friendMessage.m_url)
      {
        return;
      }

      properties.avatarTexture.mainTexture = tex;
    });
  }

  private void Initialize()
  {
    if (m_inialised)
    {
      return;
    }
    // Tap and transition interests stay registered across disable and enable. Only the server
    // events follow OnEnable and OnDisable.
    EventDispatch.RegisterInterest("OnFriendMessageListItemAction", this);

    this.m_displayGrid = Utils.FindBehaviourInTree<UIGrid>(this, m_displayGrid);

    EventDispatch.RegisterInterest("OnGuiTransition", this);

    // This edge callback drives paging of the loaded window.
    this.m_draggableCamera.reachEdgeEvent = Trigger_ReachListEdge;

    this.m_entries = new List<MenuMessages.MessageEntry>();
    this.m_displayEntries = new List<MenuMessages.DisplayMessageEntry>();
    // Each clone's UIDragCamera points at the shared draggable camera, so dragging any row scrolls
    // the list. The names item_000000, item_000001 and so on sort in pool order.
    for (int i=0; i<NumListItem; ++i)
    {
      GameObject addObj = NGUITools.AddChild(this.gameObject, this.m_entryTemplate.gameObject);
      addObj.GetComponent<UIDragCamera>().draggableCamera = this.m_draggableCamera;
      addObj.name = string.Format("item_{0:D6}", i);
      addObj.SetActive(false);

      DisplayMessageEntry entry = new DisplayMessageEntry();
      entry.m_listItem = addObj;
      this.m_displayEntries.Add(entry);
    }

    // Captured before any paging moves the camera.
    this.m_cameraInitPos = this.m_draggableCamera.transform.localPosition;

    this.m_draggableCameraHit = this.m_draggableCamera.GetComponent<Belletra.UIDraggableCameraHit> ();

    m_inialised = true;
  }

  void Start()
  {
    Initialize();
  }

  /// <summary>活性化</summary>
  void OnEnable()
  {
    // Initialize also runs here because Unity calls OnEnable before Start. Its guard makes the
    // later call a no-op.
    Initialize();

    EventDispatch.RegisterInterest("ServerGetMessageList_Succeeded", this);
    EventDispatch.RegisterInterest("ServerGetMessageList_Failed", this);

    EventDispatch.RegisterInterest("ServerUpdateMessage_Succeeded", this);
    EventDispatch.RegisterInterest("ServerUpdateMessage_Failed", this);

    // A fresh list is requested on every enable. The reply arrives as
    // ServerGetMessageList_Succeeded.
    if (m_inialised)
    {
      // メッセージリストの取得
      EventDispatch.GenerateEvent("ServerGetMessageList", null);
    }

    // Clears any claim state left over from a previous showing.
    this.m_isExistStagedEntry = false;
    if (null !=this.m_noMessageLabel)
    {
      this.m_noMessageLabel.enabled = false;
    }
    this.m_isServerWait = false;
  }

  /// <summary>非活性化</summary>
  void OnDisable()
  {
    // While the menu is disabled, replies to fetch or claim requests are not received. OnEnable
    // clears m_isServerWait, so claims work again after re-enabling.
    EventDispatch.UnregisterInterest("ServerGetMessageList_Succeeded", this);
    EventDispatch.UnregisterInterest("ServerGetMessageList_Failed", this);

    EventDispatch.UnregisterInterest("ServerUpdateMessage_Succeeded", this);
    EventDispatch.UnregisterInterest("ServerUpdateMessage_Failed", this);

    // The pool is hidden and cleared and m_entries is emptied, so the next enable rebuilds the
    // list from the server reply. m_displayCount is kept.
    if (null != this.m_displayEntries)
    {
      for (int i=0; i<this.m_displayEntries.Count; ++i)
      {
        DisplayMessageEntry entry = this.m_displayEntries[i];
        entry.m_listItem.SetActive(false);
        entry.m_entry = null;
      }
    }

    if (null != this.m_entries)
    {
      this.m_entries.Clear();
    }
    this.m_displayStartIndex = 0;

    this.ResetDragCamera();
  }


  void Update()
  {
    // Runs over the whole pool every frame, but only active rows with an enabled avatar are
    // touched.
    for (int i=0; i<NumListItem; ++i)
    {
      DisplayMessageEntry displayEntry = this.m_displayEntries[i];
      GameObject listItem = displayEntry.m_listItem;
      MessageEntry messageEntry = displayEntry.m_entry;
      
      if (!listItem.activeSelf)
      {
        continue;
      }

      MessageListItemProperties properties = listItem.GetComponent<MessageListItemProperties>();
      if (properties.avatarTexture.enabled)
      {
        // プレイヤーアバター画像が設定されていなかったら
        if (properties.avatarTexture.mainTexture == null)
        {
          properties.avatarTexture.mainTexture = PlayerImageManager.Instance.DefaultTexture;
        }

        // アバター画像が設定されていない場合はカメラが当たったら読み込む
        var hit = this.m_draggableCameraHit.IsHitY(properties.gameObject.transform.position.y);
        if (hit && properties.avatarTexture.mainTexture == null)
        {
          LoadPlayerImage (properties, messageEntry);
        }
      }
    }
  }

  /// <summary>
  /// The lookup compares message ids only within the same kind. An operator and a friend message
  /// sharing an id are both kept, while a repeated id of the same kind is skipped. This makes
  /// repeated fetches add nothing new.
  /// </summary>
  private void AddEntryList(System.Object serverEntry)
  {
    // 登録されていない場合に追加
    MenuMessages.MessageEntry result = this.m_entries.Find
      (delegate(MenuMessages.MessageEntry entry){

        if (serverEntry is ServerOperatorMessageEntry)
        {
          if (null != entry.m_operatorMessage)
          {
            ServerOperatorMessageEntry operatorEntry = serverEntry as ServerOperatorMessageEntry;
            return (entry.m_operatorMessage.m_messageId == operatorEntry.m_messageId);
          }
        }
        else
        if (serverEntry is ServerMessageEntry)
        {
          if (null != entry.m_friendMessage)
          {
            ServerMessageEntry friendEntry = serverEntry as ServerMessageEntry;
            return (entry.m_friendMessage.m_messageId == friendEntry.m_messageId);
          }
        }

        return false;
      });

    if (null != result)
    {
      return;
    }

    MenuMessages.MessageEntry appendEntry = new MessageEntry();
    if (serverEntry is ServerOperatorMessageEntry)
    {
      appendEntry.m_operatorMessage = serverEntry as ServerOperatorMessageEntry;
    }
    else
    if (serverEntry is ServerMessageEntry)
    {
      appendEntry.m_friendMessage = serverEntry as ServerMessageEntry;
    }
    // New entries are appended. The caller adds operator messages before friend messages, so
    // operator entries come first on the first fetch.
    this.m_entries.Add(appendEntry);
  }

  private void ResetDragCamera()
  {
    this.m_draggableCamera.transform.localPosition = this.m_cameraInitPos;
    // Edge watching is also switched off here. Event_OnGuiTransition switches it back on when a
    // transition ends.
    this.m_draggableCamera.watchReachEdge = false;
  }

  private bool FindEntryFromDisplayList(GameObject listItem, out DisplayMessageEntry retEntry)
  {
    // Matches pooled rows by GameObject identity. On a miss, retEntry is a fresh empty entry, so
    // callers check the return value before using it.
    foreach (DisplayMessageEntry checkEntry in this.m_displayEntries)
    {
      if (checkEntry.m_listItem == listItem)
      {
        retEntry = checkEntry;
        return true;
      }
    }

    retEntry = new DisplayMessageEntry();
    return false;
  }

  private int GetNumRemainingMessage(MenuMessages.emSender sender)
  {
    // Counts over all of m_entries, not just the window. Example: 3 friend and 2 operator entries
    // give All 5, Friend 3 and Operator 2.
    int retNum = 0;
    foreach (MenuMessages.MessageEntry entry in this.m_entries)
    {
      if (MenuMessages.emSender.All == sender)
      {
        retNum++;
        continue;
      }

      if (MenuMessages.emSender.Operator == sender)
      {
        if (!entry.IsFriendMessage())
        {
          retNum++;
          continue;
        }
      }
      else if (MenuMessages.emSender.Friend == sender)
      {
        if (entry.IsFriendMessage())
        {
          retNum++;
          continue;
        }
      }
    }

    return retNum;
  }

  /// <summary>
  /// Chooses the result dialog from the missing count: none missing, all missing (equal to
  /// m_numPlannedReceiveMessage), or some missing. Entries leave m_entries only in a dialog's close
  /// callback, after the player dismisses it. Example: accept-all with 8 planned and 3 missing
  /// takes the partial branch, and its callback keeps those 3 and removes the other 5.
  /// </summary>
  private GuiTrigger ShowDialog(
    List<ServerPresentState> presentList, List<ServerPresentState> presentChaoRentalStateList, List<int> missingMessageIdList, List<int> missingOperatorMessageIdList)
  {
    // ダイアログに表示するための文章を作る
    int numMissingMessage = missingMessageIdList.Count + missingOperatorMessageIdList.Count;
    GuiTrigger retTrigger = null;
    if (0 == numMissingMessage)
    {
      // 全部受け取った
      if (this.m_isExistStagedEntry)
      {
        // 単品受け取り
        if (!this.m_stagedDisplayEntry.m_entry.IsFriendMessage())
        {
          // 運営に表示
          ServerPresentState state  = presentList[0];
          // Only the first present is shown, with the operator message body as the dialog text.
          int                itemId = state.m_itemId;
          int                num    = state.m_num;
          string             message = this.m_stagedDisplayEntry.m_entry.m_operatorMessage.m_content;
          
          retTrigger = this.ShowPresentDialog(message, itemId, num,
            delegate{
              this.m_entries.Remove(this.m_stagedDisplayEntry.m_entry);
              RelocationListItem();
              this.m_removeListItemNow = true;
            });
        }
        else
        {
          // フレンドへ
          if (ServerMessageEntry.MessageType.SendMessage == this.m_stagedDisplayEntry.m_entry.m_friendMessage.m_messageType)
          {
            // 元気のリクエストの受け取り
            retTrigger = this.ShowMessageDialog(LanguageStrings.First.GetString ("DIALOG_GIVE_ENERGY"),
              delegate{
                this.m_entries.Remove(this.m_stagedDisplayEntry.m_entry);
                RelocationListItem();
                this.m_removeListItemNow = true;
              });
          }
          else
          {
            int                itemId = 0;
            int                num    = 0;
            String             message = String.Empty;
            // A rental reads presentChaoRentalStateList instead of presentList. m_additionalInfo1
            // is passed as the lending time, the first format argument, followed by the count.
            if (ServerMessageEntry.MessageType.LendChao == this.m_stagedDisplayEntry.m_entry.m_friendMessage.m_messageType)
            {
              // レンタルチャオをもらったダイアログ
              ServerPresentState state  = presentChaoRentalStateList[0];
              itemId = state.m_itemId;
              num    = state.m_num;
              int lendingTime = state.m_additionalInfo1;
              message = LanguageStrings.First.GetString("DIALOG_GET_REWARD_RENTAL");
              message = String.Format(message, lendingTime, num); 
            }
            else
            {
              // どれかのアイテムをもらったダイアログ
              ServerPresentState state  = presentList[0];
              itemId = state.m_itemId;
              num    = state.m_num;
              message = LanguageStrings.First.GetString("DIALOG_GET_REWARD");
              string itemName = Belletra.DataMediator.GetNameById(itemId);
              message = String.Format(message, itemName, num);
            }

            retTrigger = this.ShowPresentDialog(message, itemId, num,
              delegate{
                this.m_entries.Remove(this.m_stagedDisplayEntry.m_entry);
                RelocationListItem();
                this.m_removeListItemNow = true;
              });
          }
        }
      }
      else
      {
        // 全受け取り
        retTrigger = this.ShowMessageDialog(LanguageStrings.First.GetString ("DIALOG_GET_REWARD_ALL"),
          delegate{
            // Accept-all success drops every entry and rewinds the window to the start.
            this.m_displayStartIndex = 0;
            this.m_entries.Clear();
            RelocationListItem();
          });
      }
    }
    else
    if (this.m_numPlannedReceiveMessage == numMissingMessage)
    {
      // 1つも受け取れなかった
      retTrigger = this.ShowMessageDialog(LanguageStrings.First.GetString ("DIALOG_GET_REWARD_NOTHING"),
        delegate{
        });

      // リストから受け取りボタンを再び表示
      if (this.m_isExistStagedEntry)
      {
        // Nothing was received, so the staged row's hidden receive button is shown again and the
        // entries stay.
        MessageListItemProperties properties =
          this.m_stagedDisplayEntry.m_listItem.GetComponent<MessageListItemProperties>();
        properties.receiveBtn.SetActiveRecursively(true);
      }
    }
    else
    {
      // 一部受け取れなかった
      retTrigger = this.ShowMessageDialog(LanguageStrings.First.GetString ("DIALOG_GET_REWARD_NOTALL"),
        delegate{
          // Keeps entries whose ids are in the missing lists, checking friend and operator ids
          // separately, and removes the rest. Removal happens in a second loop because a List
          // cannot change while foreach enumerates it.
          List<MenuMessages.MessageEntry> receivedEntries = new List<MenuMessages.MessageEntry>();
          foreach (MenuMessages.MessageEntry entry in this.m_entries)
          {
            if (entry.IsFriendMessage())
            {
              if (missingMessageIdList.Contains(entry.m_friendMessage.m_messageId))
              {
                continue;
              }
            }
            else
            {
              if (missingOperatorMessageIdList.Contains(entry.m_operatorMessage.m_messageId))
              {
                continue;
              }
            }
            receivedEntries.Add(entry);
          }

          foreach (MenuMessages.MessageEntry remove in receivedEntries)
          {
            this.m_entries.Remove(remove);
          }
          receivedEntries.Clear();
          receivedEntries = null;

          this.m_displayStartIndex = 0;
          RelocationListItem();
        });
    }

    // Claim state is reset as soon as the dialog is created, before its callback runs.
    this.m_numPlannedReceiveMessage = 0;
    this.m_isExistStagedEntry = false;

    return retTrigger;
  }

  private GuiTrigger ShowMessageDialog(string message, PopupBase.TriggerEvent trigger)
  {
    PopupMessage popup = PopupBase.Create<PopupMessage> (DialogStack.Type.MessagePopup);
    popup.SetMessageContent(message);
    // OK and close share one callback, so dismissing the dialog either way applies the list
    // change.
    popup.TriggerOkButton = popup.TriggerCloseButton = trigger;

    return DialogStack.GetDialogTrigger(DialogStack.Type.MessagePopup);
  }

  private GuiTrigger ShowPresentDialog(string message, int itemId, int numItem, PopupBase.TriggerEvent trigger)
  {
    PopupPresent popup = PopupBase.Create<PopupPresent> (DialogStack.Type.PresentPopup);
    popup.SetContent(message, itemId, numItem);
    // Only the OK button carries the callback on the present dialog.
    popup.TriggerOkButton = trigger;

    return DialogStack.GetDialogTrigger(DialogStack.Type.PresentPopup);
  }

  /// <summary>受取成功後の処理、こいつが表示される～～</summary>
  IEnumerator Coroutine_StartShowDialog(
    List<ServerPresentState> presentList, List<ServerPresentState> presentChaoRentalStateList, List<int> missingMessageIdList, List<int> missingOperatorMessageIdList)
  {
    // Works in two waits. First it hides the server-info dialog and waits for its trigger to go
    // idle. Then it shows the result dialog and waits for that trigger to go idle before releasing
    // m_isServerWait, so no new claim starts while a result is on screen.
    GuiTrigger trigger = null;

    trigger = DialogStack.GetDialogTrigger(DialogStack.Type.ServerInfo);
    while (true)
    {
      // 通信中のダイアログが出てきた場合は即座に落とす。
      if (!trigger.Transition)
      {
        DialogStack.HideDialog();
      }
      yield return null;
      if (null == trigger || trigger.Idling)
      {
        break;
      }
    }

    trigger = ShowDialog(presentList, presentChaoRentalStateList, missingMessageIdList, missingOperatorMessageIdList);
    while (true)
    {
      yield return null;
      if (null == trigger || trigger.Idling)
      {
        break;
      }
    }

    this.m_removeListItemNow = false;
    this.m_isServerWait = false;
  }



  //-------------------------------------------------
  //イベント
  //-------------------------------------------------
  /// <summary>イベント：表示すべきフレンドメッセージのリストを取得できた</summary>
  private void Event_ServerGetMessageList_Succeeded
    (List<ServerMessageEntry> messages, List<ServerOperatorMessageEntry> operatorMessages)
  {
    // 運営メッセージを追加
    for (int i=operatorMessages.Count, j=0; j<i; ++j)
    {
      ServerOperatorMessageEntry entry = operatorMessages[j];
      if (Belletra.Utility.GetCurrentUnixTime() >= entry.m_expireTime)
      {
        continue;
      }
      AddEntryList(entry);
    }

    // フレンドメッセージを追加
    for (int i=messages.Count, j=0; j<i; ++j)
    {
      // 期限チェック、本来サーバ側がチェックしているはずだが・・・・・
      ServerMessageEntry entry = messages[j];
      if (Belletra.Utility.GetCurrentUnixTime() >= entry.m_expireTime)
      {
        continue;
      }
      AddEntryList(entry);
    }

    // リストの再表示
    this.m_displayCount = NumDisplayListMessage;
    this.RelocationListItem();
  }

  /// <summary>イベント：表示するメッセージの取得失敗</summary>
  private void Event_ServerGetMessageList_Failed(ServerInterface.StatusCode statusCode)
  {
    // 表示できるフレンドメッセージエントリがないので terminate
  }

  /// <summary>イベント：メッセージの受け取りに成功したかどうか</summary>
  private void Event_ServerUpdateMessage_Succeeded
    (ServerPlayerState playerState, List<ServerPresentState> presentList, List<ServerPresentState> presentChaoRentalStateList, List<int> missingMessageIdList, List<int> missingOperatorMessageIdList)
  {
    // Handling moves into a coroutine so the dialogs can wait across frames.
    StartCoroutine(Coroutine_StartShowDialog(presentList, presentChaoRentalStateList, missingMessageIdList, missingOperatorMessageIdList));
  }

  /// <summary>イベント：メッセージの受け取りに失敗したかどうか</summary>
  private void Event_ServerUpdateMessage_Failed(ServerInterface.StatusCode statusCode)
  {
    // 通信中ダイアログを落とす
    DialogStack.HideDialog();

    // ダイアログメッセージを表示
    if (ServerInterface.StatusCode.ReceiveFailureMessage == statusCode)
    {
      // Only this status gets a message.
      string message = LanguageStrings.First.GetString ("MESSAGE_LOST");
      this.ShowMessageDialog(message, null);
    }

    // リストから受け取りボタンを再び表示
    if (this.m_isExistStagedEntry)
    {
      // The claim failed, so the staged row's receive button is shown again.
      MessageListItemProperties properties =
        this.m_stagedDisplayEntry.m_listItem.GetComponent<MessageListItemProperties>();
      properties.receiveBtn.SetActiveRecursively(true);
    }
    // Resets all claim state so another claim can be made at once.
    this.m_numPlannedReceiveMessage = 0;
    this.m_isExistStagedEntry = false;
    this.m_isServerWait = false;
  }

  /// <summary>イベント：リストアイテムがタッチされたどうか</summary>
  private void Event_OnFriendMessageListItemAction(GameObject listItemGameObject)
  {
    if (this.m_isServerWait)
    {
      return;
    }

    MessageListItemProperties properties = listItemGameObject.GetComponent<MessageListItemProperties>();
    // Hiding the button at once blocks a second tap. ShowDialog or the failure handler shows it
    // again when nothing was received.
    properties.receiveBtn.SetActiveRecursively(false);

    MenuMessages.DisplayMessageEntry displayEntry;
    if (!FindEntryFromDisplayList(listItemGameObject, out displayEntry))
    {
      return;
    }

    this.m_isExistStagedEntry = true;
    this.m_stagedDisplayEntry = displayEntry;
    this.m_numPlannedReceiveMessage = 1;

    // The unused id slot stays int.MinValue, which is the same value Trigger_AcceptAll sends for a
    // kind with no entries.
    int messageId = int.MinValue;
    int operatorMessageId = int.MinValue;
    long messageServerTime = long.MinValue;
    if (!this.m_stagedDisplayEntry.m_entry.IsFriendMessage())
    {
      // 運営メッセージ
      operatorMessageId = this.m_stagedDisplayEntry.m_entry.m_operatorMessage.m_messageId;
      // Operator claims send the last known server time. Friend claims send the message's own
      // server time.
      messageServerTime = BelletraComponents.Instance.LastNetServerTime;
    }
    else
    {
      // フレンドメッセージ
      messageId = this.m_stagedDisplayEntry.m_entry.m_friendMessage.m_messageId;
      messageServerTime = this.m_stagedDisplayEntry.m_entry.m_friendMessage.m_serverTime;
    }

    // サーバメッセージの受け取りを実行
    this.tempParam4[0] = messageId;
    this.tempParam4[1] = operatorMessageId;
    this.tempParam4[2] = messageServerTime;
    this.tempParam4[3] = ServerMessageEntry.MessageState.Used;
    EventDispatch.GenerateEvent("ServerUpdateMessage", this.tempParam4);
    DialogContent_ServerInfo.Display(DialogContent_ServerInfo.Type.WaitingForServer);
    this.m_isServerWait = true;
  }

  /// <summary>イベント：画面遷移が始まったり修了した時が」来る</summary>
  private void Event_OnGuiTransition(bool started)
  {
    // Edge watching is switched off while a transition runs and switched back on when it ends.
    if (started)
    {
      this.m_draggableCamera.watchReachEdge = false;
    }
    else
    {
      this.m_draggableCamera.watchReachEdge = true;
    }
  }



  //-------------------------------------------------
  /// ユーザ操作
  //-------------------------------------------------
  /// <summary>ユーザ操作：全てのメッセージを受け取る</summary>
  public void Trigger_AcceptAll()
  {
    if (this.m_isServerWait)
    {
      return;
    }

    // Counts cover all of m_entries, not just the visible window. With no entries, nothing is
    // sent.
    int numRemaining = this.GetNumRemainingMessage(MenuMessages.emSender.All);
    if (1 > numRemaining)
    {
      return;
    }
    this.m_numPlannedReceiveMessage = numRemaining;

    // Each id slot is 0 when that kind has at least one entry and int.MinValue when it has none.
    // Example: only operator messages gives friend slot int.MinValue and operator slot 0.
    this.tempParam4[0] = (0 < GetNumRemainingMessage(MenuMessages.emSender.Friend)) ? 0 : int.MinValue;
    this.tempParam4[1] = (0 < GetNumRemainingMessage(MenuMessages.emSender.Operator)) ? 0 : int.MinValue;
    this.tempParam4[2] = BelletraComponents.Instance.LastNetServerTime;
    this.tempParam4[3] = ServerMessageEntry.MessageState.Used;
    EventDispatch.GenerateEvent("ServerUpdateMessage", this.tempParam4);
    DialogContent_ServerInfo.Display(DialogContent_ServerInfo.Type.WaitingForServer);
    this.m_isServerWait = true;
  }

  /// <summary>ユーザ操作：リストの端に移動した時にどうなるか</summary>
  private void Trigger_ReachListEdge(UIDraggableCamera.emReachType reachType)
  {
    // Pages the loaded window while keeping NumDisplayMessage rows of overlap with the previous
    // window. Top example: start 48 gives start 24 and count 30. Start 12 computes -12, so the
    // window becomes start 0 with count 18.
    int entryCount = this.m_entries.Count;

    int startIndex = 0;
    int count = 0;

    if (UIDraggableCamera.emReachType.Top == reachType)
    {
      // 一つ前のページを作る
      startIndex = this.m_displayStartIndex - NumDisplayListMessage + NumDisplayMessage;
      count = this.m_displayStartIndex - startIndex + NumDisplayMessage;
      if (0 > startIndex)
      {
        // 足らない分の補う
        count = NumDisplayListMessage + startIndex;
        startIndex = 0;
      }
    }
    else
    if (UIDraggableCamera.emReachType.Bottom == reachType)
    {
      // 次のページを作る
      startIndex = this.m_displayStartIndex + NumDisplayListMessage - NumDisplayMessage;
      // Bottom example: start 0 with 40 entries gives start 24 and count 30. With 28 entries, only
      // 4 remain after 24, so the start moves back 2 to 22 and count becomes 6.
      count = startIndex - this.m_displayStartIndex + NumDisplayMessage;
      if (NumDisplayMessage > (entryCount - startIndex))
      {
        // 足らない分の補う
        startIndex -= NumDisplayMessage - (entryCount - startIndex);
        count = NumDisplayMessage;
      }
    }

    // The window moves only when the new start differs and lies inside m_entries. At the top of a
    // list starting at 0, the computed start is 0 again, so nothing moves and loopY turns off
    // unless a row was just removed.
    if (this.m_displayStartIndex != startIndex
      && 0 <= startIndex
      && entryCount > startIndex)
    {
      this.m_displayStartIndex = startIndex;
      this.m_displayCount = count;
      RelocationListItem();

      this.m_draggableCamera.loopY = true;
    }
    else
      if (this.m_removeListItemNow)
      {
        // 要素削除直後はとりあえず、ループ有効にしておく
        this.m_draggableCamera.loopY = true;
      }
      else
      {
        this.m_draggableCamera.loopY = false;
      }
    // m_removeListItemNow affects only the first edge event after a removal.
    this.m_removeListItemNow = false;
  }
}
