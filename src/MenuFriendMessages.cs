/*
 * Builds a scrollable list of inbox messages from operators and friends, and lets the player
 * receive them one at a time or all together. The list is requested from the server in Start and
 * on each later enable. The success handler skips expired entries, clones the template for each
 * remaining one and fills it by message type. Tapping an item stages that entry and raises
 * ServerUpdateMessage; accept-all raises the same event with id 0 for each sender type that still
 * has items. On success, once the server-info dialog has closed, a result dialog hides the
 * received items; on failure the staged item's receive button comes back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class MenuFriendMessages : MonoBehaviour
{
	////////////////////////////////////////////////////////////////////////////
	// 列挙定数
	private enum emSender
	{
		// 全て
		All,

		// フレンド
		Friend,

		// 公式
		Operator,
	}


	////////////////////////////////////////////////////////////////////////////
	// 内部構造体
	private struct MessageEntry
	{
		////////////////////////////////////////////////////////////////////////
		// Method
		// メッセージの送り主がフレンドか否か判定する
		public bool IsFriendMessage()
		{
			// An entry holds either a friend message or an operator message; a null friend message
			// means an operator message.
			return !(null == m_friendMessage);
		}


		////////////////////////////////////////////////////////////////////////
		// Member
		// フレンドからのメッセージ
		public ServerMessageEntry m_friendMessage;

		// 運営からのメッセージ
		public ServerOperatorMessageEntry m_operatorMessage;

		// このメッセージを表示するGameObject
		public GameObject m_listItem;
	}


	////////////////////////////////////////////////////////////////////////////
	// Member
	[SerializeField] private UIDragPanelContents m_entryTemplate; // エントリを生成するためのテンプレート
	[SerializeField] private Texture2D m_defaultAvatar;
	private UIDraggablePanel m_draggablePanel;
	private UIGrid m_displayGrid; // エントリを表示するためのグリッド

	/// <summary>
	/// Rebuilt on each successful fetch. Received items stay in the list but are deactivated, so
	/// activeSelf marks the ones still unreceived.
	/// </summary>
	private List<MessageEntry> m_entries; // メッセージのエントリ

	// 選択中のエントリ情報を保持
	private bool m_isExistStagedEntry; // ステージされたエントリがあるかどうか
	/// <summary>
	/// Copy of the tapped entry, meaningful only while m_isExistStagedEntry is true.
	/// </summary>
	private MessageEntry m_stagedEntry; // ステージされたエントリー
	/// <summary>
	/// 1 for a single receive, or the remaining count for accept-all; ShowDialog compares it with
	/// the number of missing ids.
	/// </summary>
	private int m_numPlannedReceiveMessage; // 予定している受取メッセージ数
	object[] tempParam2 = new object[2];
	/// <summary>
	/// Reused event arguments: message id, operator message id, server time and target state.
	/// </summary>
	object[] tempParam4 = new object[4];

	/// <summary>
	/// Set once Start has run.
	/// </summary>
	private bool m_inialised = false;

	//-------------------------------------------------------------------------
	// MonoBehaviour

	void Start()
	{
		// Item action interest is registered once here and is not removed in OnDisable.
		EventDispatch.RegisterInterest("OnFriendMessageListItemAction", this);

		m_displayGrid = Utils.FindBehaviourInTree<UIGrid>(this, m_displayGrid);
		m_draggablePanel = Utils.FindBehaviourInTree<UIDraggablePanel>(this, m_draggablePanel);

		EventDispatch.GenerateEvent("ServerGetMessageList");
		m_inialised = true;
	}
	
	// このGameObjectが有効にされた時に呼び出される
	void OnEnable()
	{
		EventDispatch.RegisterInterest("ServerGetMessageList_Succeeded", this);
		EventDispatch.RegisterInterest("ServerGetMessageList_Failed", this);

		EventDispatch.RegisterInterest("ServerUpdateMessage_Succeeded", this);
		EventDispatch.RegisterInterest("ServerUpdateMessage_Failed", this);

		// The first enable runs before Start, while this is still false, so Start makes the first
		// fetch and later enables refetch.
		if( m_inialised )
			EventDispatch.GenerateEvent("ServerGetMessageList", null);

		// 選択中のエントリ情報をリセットしておく
		m_isExistStagedEntry = false;
	}

	// このGameObjectが無効にされた時に呼び出される
	void OnDisable()
	{
		EventDispatch.UnregisterInterest("ServerGetMessageList_Succeeded", this);
		EventDispatch.UnregisterInterest("ServerGetMessageList_Failed", this);

		EventDispatch.UnregisterInterest("ServerUpdateMessage_Succeeded", this);
		EventDispatch.UnregisterInterest("ServerUpdateMessage_Failed", this);

		// m_entries stays null until the first successful fetch.
		if (m_entries != null)
		{
			// エントリを消しておく
			foreach (MessageEntry entry in m_entries)
			{
				NGUITools.Destroy(entry.m_listItem);
			}
			m_entries.Clear();
		}
	}


	//-------------------------------------------------------------------------
	// GUI制御内部メソッド

	// エントリをテンプレートを元に作成し、リストのエントリに追加する
	private void AddEntryList(object serverEntry)
	{
		// Each item is a clone of the template, parented under this object.
		GameObject listItem = NGUITools.AddChild(gameObject, m_entryTemplate.gameObject);
		// Names run item_0000, item_0001, … from the current count; the zero padding keeps name
		// order equal to insertion order when the grid sorts.
		listItem.name = string.Format("{0}_{1:D4}", "item", m_entries.Count);

		UIDragPanelContents contents = listItem.GetComponent<UIDragPanelContents>();

		MessageEntry newEntry; // 新しいエントリ
		newEntry = new MessageEntry();

		// The runtime type of serverEntry decides which of the two fields is filled.
		if (serverEntry is ServerOperatorMessageEntry)
		{
			newEntry.m_operatorMessage = serverEntry as ServerOperatorMessageEntry;
		}
		else if (serverEntry is ServerMessageEntry)
		{
			newEntry.m_friendMessage = serverEntry as ServerMessageEntry;
		}

		newEntry.m_listItem = listItem; // 表示するGameObject

		m_entries.Add(newEntry); // エントリを追加する

		// エントリを設定する
		SetEntryContent(listItem, newEntry);
	}


	// GameObjectにエントリを元に内容を設定する
	private void SetEntryContent(GameObject listItem, MessageEntry entry)
	{
		// Operator messages show their title with a present icon; friend messages pick their text
		// and icons by message type, and a type no branch matches keeps the template's state.
		MessageListItemProperties properties = listItem.GetComponent<MessageListItemProperties>();

		if (!entry.IsFriendMessage())
		{
			// 運営メッセージ
			properties.messageLabel.text = entry.m_operatorMessage.m_title;
			properties.operatorSprite.enabled = true; // 運営アイコン
			properties.chaoSprite.enabled = false; // Chaoアイコン
			properties.avatarTexture.enabled = false; // アバター画像(なし)
			properties.downArrowIcon.SetActive(true); // 下矢印(受け取り)
			properties.rightArrowIcon.SetActive(false); // 右矢印(返信)
			properties.energySprite.SetActive(false); // エナジー
			properties.energyRingSprite.SetActive(false); // リング
			properties.replyEnergySprite.SetActive(false); // 返信エナジー
			properties.presentSprite.SetActive(true); // プレゼント
		}
		else
		{

			string displayName = entry.m_friendMessage.m_name;

			// フレンドメッセージ
			if ( entry.m_friendMessage.m_messageType == ServerMessageEntry.MessageType.SendMessage )
			{
				// 文字列検索
				string MESSAGE_TITLE_SEND = LanguageStrings.First.GetString("MESSAGE_TITLE_SEND");
				string ITEM_NAME = LanguageStrings.First.GetString(string.Format("ITEM_{0:D6}", 920000));
					
				// {0} is the sender's name and {1} the localized item name.
				properties.messageLabel.text = string.Format(MESSAGE_TITLE_SEND, displayName, ITEM_NAME);
				
				properties.operatorSprite.enabled = false; // 運営アイコン
				properties.chaoSprite.enabled = false; // Chaoアイコン
				properties.avatarTexture.enabled = false; // アバター画像(なし)
				// The default texture is assigned but stays hidden; the avatar appears only when
				// Load delivers a texture.
				properties.avatarTexture.mainTexture = PlayerImageManager.Instance.DefaultTexture;
				PlayerImageManager.Instance.Load(entry.m_friendMessage.m_fromId, entry.m_friendMessage.m_url,
				(url, tex)=>{
					if(null == tex){ return; }
					if(null == properties){ return; }
					if(null == properties.avatarTexture){ return; }
					if(url != entry.m_friendMessage.m_url){ return; }
					properties.avatarTexture.mainTexture = tex;
					properties.avatarTexture.enabled = true;
				});
				properties.downArrowIcon.SetActive(false); // 下矢印(受け取り)
				properties.rightArrowIcon.SetActive(true); // 右矢印(返信)
				properties.energySprite.SetActive(false); // エナジー
				properties.energyRingSprite.SetActive(false); // リング
				properties.replyEnergySprite.SetActive(true); // 返信エナジー
				properties.presentSprite.SetActive(false); // プレゼント
			}
			else if (entry.m_friendMessage.m_messageType == ServerMessageEntry.MessageType.ReturnRequestEnergy)
			{
				// 文字列検索
				string MEESSAGE_ITEM_RECEIVED = LanguageStrings.First.GetString("FRIEND_MESSAGE_ITEM_RECEIVED");
					
				properties.messageLabel.text = string.Format(MEESSAGE_ITEM_RECEIVED, displayName);

				properties.operatorSprite.enabled = false; // 運営アイコン
				properties.chaoSprite.enabled = false; // Chaoアイコン
				properties.avatarTexture.enabled = false; // アバター画像(なし)
				properties.avatarTexture.mainTexture = PlayerImageManager.Instance.DefaultTexture;
				PlayerImageManager.Instance.Load(entry.m_friendMessage.m_fromId, entry.m_friendMessage.m_url,
				(url, tex)=>{
					if(null == tex){ return; }
					if(null == properties){ return; }
					if(null == properties.avatarTexture){ return; }
					if(url != entry.m_friendMessage.m_url){ return; }
					properties.avatarTexture.mainTexture = tex;
					properties.avatarTexture.enabled = true;
				});
				properties.downArrowIcon.SetActive(true); // 下矢印(受け取り)
				properties.rightArrowIcon.SetActive(false); // 右矢印(返信)
				properties.energySprite.SetActive(true); // エナジー
				properties.energyRingSprite.SetActive(false); // リング
				properties.replyEnergySprite.SetActive(false); // 返信エナジー
				properties.presentSprite.SetActive(false); // プレゼント
			}
			else if (entry.m_friendMessage.m_messageType == ServerMessageEntry.MessageType.SendEnergy)
			{
				// 文字列検索
				string Message_TITLE_GET = LanguageStrings.First.GetString("MESSAGE_TITLE_GET");
				// The item name comes from the present's item id.
				string itemName = Belletra.DataMediator.GetNameById(entry.m_friendMessage.m_presentState.m_itemId);
					
				properties.messageLabel.text = string.Format(Message_TITLE_GET, displayName, itemName);

				properties.operatorSprite.enabled = false; // 運営アイコン
				properties.chaoSprite.enabled = false; // Chaoアイコン
				properties.avatarTexture.enabled = false; // アバター画像(なし)
				properties.avatarTexture.mainTexture = PlayerImageManager.Instance.DefaultTexture;
				PlayerImageManager.Instance.Load(entry.m_friendMessage.m_fromId, entry.m_friendMessage.m_url,
				(url, tex)=>{
					if(null == tex){ return; }
					if(null == properties){ return; }
					if(null == properties.avatarTexture){ return; }
					if(url != entry.m_friendMessage.m_url){ return; }
					properties.avatarTexture.mainTexture = tex;
					properties.avatarTexture.enabled = true;
				});
				properties.downArrowIcon.SetActive(true); // 下矢印(受け取り)
				properties.rightArrowIcon.SetActive(false); // 右矢印(返信)
				properties.energySprite.SetActive(true); // エナジー
				properties.energyRingSprite.SetActive(false); // リング
				properties.replyEnergySprite.SetActive(false); // 返信エナジー
				properties.presentSprite.SetActive(false); // プレゼント
			}
			else if (entry.m_friendMessage.m_messageType == ServerMessageEntry.MessageType.ReturnSendEnergy)
			{
				// 文字列検索
				string MEESSAGE_ITEM_RECEIVED_ANDSEND = LanguageStrings.First.GetString("FRIEND_MESSAGE_ITEM_RECEIVED_ANDSEND");
					
				properties.messageLabel.text = string.Format(MEESSAGE_ITEM_RECEIVED_ANDSEND, displayName);

				properties.operatorSprite.enabled = false; // 運営アイコン
				properties.chaoSprite.enabled = false; // Chaoアイコン
				properties.avatarTexture.enabled = false; // アバター画像(なし)
				properties.avatarTexture.mainTexture = PlayerImageManager.Instance.DefaultTexture;
				PlayerImageManager.Instance.Load(entry.m_friendMessage.m_fromId, entry.m_friendMessage.m_url,
				(url, tex)=>{
					if(null == tex){ return; }
					if(null == properties){ return; }
					if(null == properties.avatarTexture){ return; }
					if(url != entry.m_friendMessage.m_url){ return; }
					properties.avatarTexture.mainTexture = tex;
					properties.avatarTexture.enabled = true;
				});
				properties.downArrowIcon.SetActive(true); // 下矢印(受け取り)
				properties.rightArrowIcon.SetActive(false); // 右矢印(返信)
				properties.energySprite.SetActive(true); // エナジー
				properties.energyRingSprite.SetActive(false); // リング
				properties.replyEnergySprite.SetActive(false); // 返信エナジー
				properties.presentSprite.SetActive(false); // プレゼント
			}
			else if ( entry.m_friendMessage.m_messageType == ServerMessageEntry.MessageType.LendChao )
			{
				// 文字列検索
				string MESSAGE_TITLE_RENTAL = LanguageStrings.First.GetString("MESSAGE_TITLE_RENTAL");
					
				properties.messageLabel.text = string.Format(MESSAGE_TITLE_RENTAL, displayName);

				properties.operatorSprite.enabled = false; // 運営アイコン
				// Rentals show the Chao icon and load no avatar.
				properties.chaoSprite.enabled = true; // Chaoアイコン
				properties.avatarTexture.enabled = false; // アバター画像(なし)
				properties.downArrowIcon.SetActive(true); // 下矢印(受け取り)
				properties.rightArrowIcon.SetActive(false); // 右矢印(返信)
				properties.energySprite.SetActive(false); // エナジー
				properties.energyRingSprite.SetActive(false); // リング
				properties.replyEnergySprite.SetActive(false); // 返信エナジー
				properties.presentSprite.SetActive(true); // プレゼント
			}
		}
	}

	/// <summary>
	/// Linear search by GameObject reference; with no match it returns false and a default entry
	/// whose fields are null.
	/// </summary>
	private bool FindEntry(GameObject listItem, out MessageEntry retEntry)
	{
		foreach (MessageEntry entry in m_entries)
		{
			if (entry.m_listItem == listItem)
			{
				retEntry = entry;
				return true;
			}
		}

		retEntry = new MessageEntry();
		return false;
	}

	private void RemoveMessage(MessageEntry targetEntry)
	{
		MessageEntry entry;
		// Looks the entry up again by its item, then deactivates that item so it no longer counts
		// as remaining, and lays out the grid and panel again.
		if (FindEntry(targetEntry.m_listItem, out entry))
		{
			entry.m_listItem.SetActiveRecursively(false);

			m_displayGrid.Reposition();
			m_draggablePanel.ResetPosition();
		}
	}

	/// <summary>
	/// Counts active items by sender. Example: 2 operator and 3 friend items with one friend item
	/// hidden gives All 4, Operator 2, Friend 2.
	/// </summary>
	private int GetNumRemainingMessage(emSender sender)
	{
		int result = 0;
		foreach (MessageEntry entry in m_entries)
		{
			// アクティブになっているので、まだ受け取ってない
			if (entry.m_listItem.activeSelf)
			{
				if (sender == emSender.All)
				{
					++result;
				}
				else if (sender == emSender.Operator)
				{
					if (!entry.IsFriendMessage())
					{
						++result;
					}
				}
				else if (sender == emSender.Friend)
				{
					if (entry.IsFriendMessage())
					{
						++result;
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Chooses the result from the missing-id lists: none missing means all were received, a
	/// missing count equal to the planned count means none were, and anything else is partial.
	/// Example: accept-all planned 5 with 2 missing shows the not-all dialog.
	/// </summary>
	private void ShowDialog(List<ServerPresentState> presentList,  List<ServerPresentState> presentChaoRentalStateList, List<int> missingMessageIdList, List<int> missingOperatorMessageIdList)
	{
		// 期限切れのメッセージIDがある場合
		int numMissingMessage = missingMessageIdList.Count + missingOperatorMessageIdList.Count;
		if (numMissingMessage == 0)
		{
			// A staged entry means a single receive; otherwise the request was accept-all.
			if (m_isExistStagedEntry)
			{
				if (!m_stagedEntry.IsFriendMessage())
				{
					// 運営からのプレゼントは常に1つ
					ServerPresentState serverPresentState = presentList[0];
					int itemId = serverPresentState.m_itemId;
					int numItem = serverPresentState.m_num;
					string message = m_stagedEntry.m_operatorMessage.m_content;

					// The item is hidden only when the popup's OK fires; the lambda reads
					// m_stagedEntry at that moment.
					ShowPresentDialog(message, itemId, numItem,
					() =>
					{
						RemoveMessage(m_stagedEntry);
					});
				}
				else if (m_stagedEntry.m_friendMessage.m_messageType == ServerMessageEntry.MessageType.SendMessage)
				{
					// フレンドからのエナジー返信要求
					string message = LanguageStrings.First.GetString("DIALOG_FRIEND_MESSAGE_CONFIRM_ACCEPT_BODY");

					ShowMessageDialog(message,
					() =>
					{
						RemoveMessage(m_stagedEntry);
					});
				}
				else
				{
					int itemId = 0;
					int numItem = 0;
					string message = string.Empty;

					if (m_stagedEntry.m_friendMessage.m_messageType == ServerMessageEntry.MessageType.LendChao)
					{
						// Rentals take their present from the rental list and fill the message
						// with the chao id from m_additionalInfo1 and the count; other friend
						// types use presentList.
						ServerPresentState serverPresentState = presentChaoRentalStateList[0];
						itemId	= serverPresentState.m_itemId;
						numItem = serverPresentState.m_num;
						int chaoId = serverPresentState.m_additionalInfo1;
						message = LanguageStrings.First.GetString("DIALOG_GET_REWARD_RENTAL");
						message = string.Format(message, chaoId, numItem);
					}
					else
					{
						ServerPresentState serverPresentState = presentList[0];
						itemId	= serverPresentState.m_itemId;
						numItem = serverPresentState.m_num;
						message = LanguageStrings.First.GetString("DIALOG_GET_REWARD");
						string itemName = Belletra.DataMediator.GetNameById(itemId);
						message = string.Format(message, itemName, numItem);
					}

					ShowPresentDialog(message, itemId, numItem,
					delegate()
					{
						RemoveMessage(m_stagedEntry);
					});
				}
			}
			else
			{
				string message = LanguageStrings.First.GetString("DIALOG_GET_REWARD_ALL");

				// Accept-all with nothing missing deactivates every item on OK.
				ShowMessageDialog(message, delegate()
				{
					foreach (MessageEntry entry in m_entries)
					{
						entry.m_listItem.SetActiveRecursively(false);
					}

					m_displayGrid.Reposition();
					m_draggablePanel.ResetPosition();
				});
			}
		}
		else if (m_numPlannedReceiveMessage == numMissingMessage)
		{
			// Nothing was received, so the dialog has no callback and hides no item.
			string message = LanguageStrings.First.GetString("DIALOG_GET_REWARD_NOTHING");

			ShowMessageDialog(message, null);

			// ステージしていたエントリをGUI状に復元する
			if(m_isExistStagedEntry)
			{
				MessageListItemProperties properties = m_stagedEntry.m_listItem.GetComponent<MessageListItemProperties>();
				properties.receiveBtn.SetActiveRecursively(true); // 受取ボタンを表示
			}
		}
		else
		{
			string message = LanguageStrings.First.GetString("DIALOG_GET_REWARD_NOTALL");

			ShowMessageDialog(message, delegate()
			{
				foreach (MessageEntry entry in m_entries)
				{
					// 運営メッセージ
					if (!entry.IsFriendMessage())
					{
						// Items whose ids came back missing stay visible; all others are
						// deactivated.
						if (missingOperatorMessageIdList.Contains(entry.m_operatorMessage.m_messageId))
						{
							continue;
						}
					}
					// フレンドメッセージ
					else
					{
						if (missingMessageIdList.Contains(entry.m_friendMessage.m_messageId))
						{
							continue;
						}
					}

					entry.m_listItem.SetActiveRecursively(false);
				}

				m_displayGrid.Reposition();
				m_draggablePanel.ResetPosition();
			});
		}

		// Planned count and staging are cleared as soon as the dialog is created, before the
		// player answers it.
		m_numPlannedReceiveMessage = 0;
		m_isExistStagedEntry = false;
	}

	private void ShowMessageDialog(string message, PopupBase.TriggerEvent trigger)
	{
		var popup = PopupBase.Create<PopupMessage>(DialogStack.Type.MessagePopup);
		popup.SetMessageContent(message);
		// One callback serves both OK and close, so closing the popup either way applies the
		// removal.
		popup.TriggerOkButton = popup.TriggerCloseButton = trigger;
	}

	private void ShowPresentDialog(string message, int itemId, int numItem, PopupBase.TriggerEvent trigger)
	{
		var popup = PopupBase.Create<PopupPresent>(DialogStack.Type.PresentPopup);
		popup.SetContent(message, itemId, numItem);
		// Only the OK trigger is given the callback here.
		popup.TriggerOkButton = trigger;
	}

	IEnumerator StartShowDialog(List<ServerPresentState> presentList,  List<ServerPresentState> presentChaoRentalStateList, List<int> missingMessageIdList, List<int> missingOperatorMessageIdList)
	{
		// Calls HideDialog each frame until the server-info dialog is neither visible nor in
		// transition, then shows the result.
		var trigger = DialogStack.GetDialogTrigger(DialogStack.Type.ServerInfo);
		do
		{
			DialogStack.HideDialog();
			yield return null;
		}
		while( trigger.Visible || trigger.Transition);
		
		ShowDialog(presentList, presentChaoRentalStateList, missingMessageIdList, missingOperatorMessageIdList);
	}
	

	//--------------------------------------------------------------------
	// イベント

	// サーバへのメッセージ取得処理に成功時に呼ばれる
	void Event_ServerGetMessageList_Succeeded(List<ServerMessageEntry> messages, List<ServerOperatorMessageEntry> operatorMessages)
	{
		// Each successful fetch starts a new list.
		m_entries = new List<MessageEntry>();

		m_draggablePanel.ResetPosition();

		// 期限の切れていないメッセージのみ表示する
		int numDisplayMessage = 0;

		// 運営情報書き込み
		int numOperatorMessages = operatorMessages.Count;
		for (int n = 0 ; n < numOperatorMessages ; ++n)
		{
			ServerOperatorMessageEntry operatorMessageEntry = operatorMessages[n];

			// 期限切れのデータは飛ばす
			if (Belletra.Utility.GetCurrentUnixTime() >= operatorMessageEntry.m_expireTime)
			{
				continue;
			}

			++numDisplayMessage;
			// Operator messages are added first, so they get the lower item numbers.
			AddEntryList(operatorMessageEntry);
		}

		// フレンドからのプレゼント依頼の書き込み
		int numMessages = messages.Count;
		for (int i = 0; i < numMessages; ++i)
		{
			ServerMessageEntry messageEntry = messages[i];

			// 期限切れのデータは飛ばす
			if (Belletra.Utility.GetCurrentUnixTime() >= messageEntry.m_expireTime)
			{
				continue;
			}

			++numDisplayMessage;
			AddEntryList(messageEntry);
		}

		// 表示をソートして整列しておく
		m_displayGrid.sorted = true;
		// Sorting follows the item names set in AddEntryList, so operator items come before friend
		// items.
		m_displayGrid.Reposition();

		m_draggablePanel.ResetPosition();

		// dragpanel親ページ
		EventDispatch.GenerateEvent("OnPanelResetPosition");
		EventDispatch.GenerateEvent("OnUpdateContent");
	}

	// サーバへのメッセージ取得処理に失敗時に呼ばれる
	void Event_ServerGetMessageList_Failed(ServerInterface.StatusCode statusCode)
	{
	}

	// サーバへの報酬受取処理に成功時に呼ばれる
	void Event_ServerUpdateMessage_Succeeded(	ServerPlayerState playerState,
												List<ServerPresentState> presentList,
												List<ServerPresentState> presentChaoRentalStateList,
												List<int> missingMessageIdList,
												List<int> missingOperatorMessageIdList)
	{
		// The result dialog waits in a coroutine for the server-info dialog to close.
		StartCoroutine(StartShowDialog(presentList, presentChaoRentalStateList, missingMessageIdList, missingOperatorMessageIdList));
	}

	// サーバへの報酬受取処理に失敗時に呼ばれる
	void Event_ServerUpdateMessage_Failed(ServerInterface.StatusCode statusCode)
	{
		// Closes the waiting dialog before any error message is shown.
		DialogStack.HideDialog();

		// メッセージをタップしたタイミングで、運営側から強制削除され、クライアントに残っていたため
		// 既に削除されていますメッセージを表示する
		if(statusCode == ServerInterface.StatusCode.ReceiveFailureMessage)
		{
			string message = LanguageStrings.First.GetString("MESSAGE_LOST");
			ShowMessageDialog(message, null);
		}

		// ステージしていたエントリをGUI状に復元する
		if(m_isExistStagedEntry)
		{
			// The button was hidden when the item was tapped.
			MessageListItemProperties properties = m_stagedEntry.m_listItem.GetComponent<MessageListItemProperties>();
			properties.receiveBtn.SetActiveRecursively(true); // 受取ボタンを表示
		}
		m_numPlannedReceiveMessage = 0;
		m_isExistStagedEntry = false;
	}

	void Event_OnFriendMessageListItemAction(GameObject listItemGameObject)
	{
		MessageListItemProperties properties = listItemGameObject.GetComponent<MessageListItemProperties>();
		// The button is hidden before the search, so it stays hidden even if the item is not in
		// m_entries.
		properties.receiveBtn.SetActiveRecursively(false); // 受取ボタンを非表示

		// クリックされた対象のエントリを見つける
		MessageEntry entry;
		if (FindEntry(listItemGameObject, out entry))
		{
			// 最後にクリックされたエントリを保存/更新する
			m_isExistStagedEntry = true;
			m_stagedEntry = entry;
			// A single receive plans exactly one message.
			m_numPlannedReceiveMessage = 1;

			// int.MinValue marks the id for the sender type not being requested; the other id is
			// filled from the staged entry.
			int messageId = int.MinValue;
			int operatorMessageId = int.MinValue;
			long requestedServerTime = long.MinValue;

			// 運営からのメッセージの場合
			if (!m_stagedEntry.IsFriendMessage())
			{
				operatorMessageId = m_stagedEntry.m_operatorMessage.m_messageId;
				// Operator requests send the last network server time; friend requests send the
				// time stored on the message.
				requestedServerTime = BelletraComponents.Instance.LastNetServerTime;
			}
			// フレンドからのメッセージの場合
			else
			{
				messageId = m_stagedEntry.m_friendMessage.m_messageId;
				requestedServerTime = m_stagedEntry.m_friendMessage.m_serverTime;
			}

			tempParam4[0] = messageId;
			tempParam4[1] = operatorMessageId;
			tempParam4[2] = requestedServerTime;
			// Asks the server to mark the message as Used.
			tempParam4[3] = ServerMessageEntry.MessageState.Used;
			EventDispatch.GenerateEvent("ServerUpdateMessage", tempParam4 );
			DialogContent_ServerInfo.Display(DialogContent_ServerInfo.Type.WaitingForServer);
		}
	}

	// 一括受け取りボタンを押した時に呼ばれる
	public void Trigger_AcceptAll()
	{
		// 受け取っていないメッセージ数を取得する
		int numRemainingMessage = GetNumRemainingMessage(emSender.All);

		// 1件も残っていない場合は、早々に処理を終わらす
		if (numRemainingMessage < 1)
		{
			return;
		}

		m_numPlannedReceiveMessage = numRemainingMessage; // 受取予定のメッセージ数

		// 受け取っていない運営/フレンドメッセージID
		int requestedMessageId = (0 < GetNumRemainingMessage(emSender.Friend)) ? 0 : int.MinValue;
		int requestedOperatorMessageId = (0 < GetNumRemainingMessage(emSender.Operator)) ? 0 : int.MinValue;
		// Accept-all always sends the last network server time.
		long requestedServerTime = BelletraComponents.Instance.LastNetServerTime;

		tempParam4[0] = requestedMessageId;
		tempParam4[1] = requestedOperatorMessageId;
		tempParam4[2] = requestedServerTime;
		tempParam4[3] = ServerMessageEntry.MessageState.Used;
		EventDispatch.GenerateEvent("ServerUpdateMessage", tempParam4 );
		DialogContent_ServerInfo.Display(DialogContent_ServerInfo.Type.WaitingForServer);
	}
}
