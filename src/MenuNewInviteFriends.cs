/*
 * Runs a friend-invite screen that pages a friend list in from the server through EventDispatch
 * events and shows it in a fixed pool of reusable rows, along with a gauge and reward slots tied
 * to how many friends have been invited. OnEnable builds the row pool once and sends
 * "ServerGetFriendsList". The success handler merges the page into m_serverEntries, rebuilds
 * rewards and the gauge on the first page only, and calls RelocationListItem to map a window of
 * entries onto the rows. Reaching a list edge moves that window, and a "more" row requests the
 * next page. An invite goes from a row tap to a confirmation dialog to "ServerSendInvite"; on
 * success the entry is removed, the gauge advances and acquired rewards are shown one dialog at a
 * time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Belletra;

public class MenuNewInviteFriends : MonoBehaviour
{
	/// <summary>
	/// Number of rows treated as visible at once: with this many filled rows or fewer, dragging is
	/// turned off, and each edge shift keeps this many rows of overlap.
	/// </summary>
	private const int NumDisplayFriend = 4;
	/// <summary>
	/// Used both as the page size asked of the server per request and as the size of the window of
	/// entries mapped onto the rows.
	/// </summary>
	private const int NumDisplayListFriend = 30;
	private const int NumListItem = NumDisplayListFriend + 1; // MOREボタン用に1つ多く作る
	
	//=============================================================================
	/// <summary>
	/// 表示データ
	/// </summary>
	private class DisplayFriendEntry
	{
		public ServerFriendEntry m_serverEntry;		// 実データ
		public GameObject m_listItem;				// NGUI中データ
	}

	/// <summary>
	/// 表示データ
	/// </summary>
	private class IncentiveEntry
	{
		public ServerItemIncentiveState m_state;	// 実データ
		public InviteIncentiveItem m_item;			// NGUI中データ
	}

	//=============================================================================
	[SerializeField] private	UIDraggableCamera		m_draggableCamera;			// スクロール系
	[SerializeField] private	UIDragPanelContents		m_entryTemplate;			// フレンド項目
	[SerializeField] private	InviteIncentiveItem		m_incentiveTemplate;		// ギフト項目
	[SerializeField] private	UILabel					m_noFriendLabel;			// 該当者ゼロの文言
	[SerializeField] private	UILabel					m_friendNumLabel;			// {友達数／上限}
	[SerializeField] private	MenuSpriteGauge			m_incentiveGauge;			// ゲージ
	[SerializeField] private	InviteIncentiveItem[]	m_incentiveList;			// 報酬項目のリスト
	[SerializeField] private	GameObject				m_incentiveCompleteEffect;
	[SerializeField] private	ParticleSystem			m_incentiveCompleteParticles;

	private GuiTrigger				m_parentGuiTrigger;			// ダイアログ呼び出し

	private UIDraggablePanel		m_draggablePanel;			// リストドラッグ

	private UIGrid					m_displayGrid;				// リスト
	private UIDraggableCameraHit	m_draggableCameraHit;		// 表示範囲判定

	private List<ServerFriendEntry>			m_serverEntries;	// 取得したフレンドズリスト
	private List<DisplayFriendEntry>		m_displayEntries;	// 表示用フレンドズリスト
	/// <summary>
	/// -1 means no more row is shown; Trigger_OnMoreLoadListItemAction indexes the rows with this
	/// value.
	/// </summary>
	private int m_displayMoreIndex = -1;						// 「もっと見る」項目の位置
	private List<IncentiveEntry>			mIncentives;		// 報酬項目のリスト
	private Vector3							mCameraInitPos;		// ドラッグカメラ開始位置

	/// <summary>
	/// Set when a row's invite is tapped, then read by the cancel handler, the invite coroutine and
	/// the success handler; only the success handler clears it.
	/// </summary>
	private DisplayFriendEntry				m_stagedEntry;				// 招待対象
	/// <summary>
	/// Becomes lastOffset + 1 after each page, or -1 once the server reports nothing further;
	/// OnDisable puts it back to 0.
	/// </summary>
	private int								m_requestStartOffset = 0;	// フレンドリスト取得用
	/// <summary>
	/// Taken from the server on the first page, then incremented locally on each successful invite.
	/// </summary>
	private int								mCurrentTotalInvitedFriends;// どこまで招待したか

	/// <summary>
	/// Non-null from an invite that exactly reaches a reward threshold until the gauge animation
	/// ends; while it is set, UpdateIncentiveGauge draws a full gauge.
	/// </summary>
	private InviteIncentiveItem				mIncentiveCompleteItem;		// 完了アイテム確保のため

	private object[]	tempParam1 = new object[1];
	/// <summary>
	/// Reused as the argument array of every friend list request.
	/// </summary>
	private object[]	tempParam2 = new object[2];

	private bool m_initalised = false;		// ここ何度も初期化してもしょうがないので
	private bool m_stillRead = true;		// フレンドズリストはまだ読み込めるか？
	/// <summary>
	/// Index in m_serverEntries shown by the first row.
	/// </summary>
	private int	 m_displayStartIndex = 0;	// リスト再配置用
	/// <summary>
	/// How many rows from that start take entries; RelocationListItem reads both values.
	/// </summary>
	private int	 m_displayCount = 0;		// リスト再配置用
	/// <summary>
	/// Set after an invite removes an entry, so the next edge callback keeps loopY on even when the
	/// window does not move; that callback and the reward coroutine clear it.
	/// </summary>
	private bool m_removeListItemNow = false;

	//=============================================================================
	private bool m_isLoading;
	private System.Action m_eventComplete;

	/// <summary>
	/// リストのアイテム再配置
	/// </summary>
	private void RelocationListItem()
	{
		// Recomputed on every rebuild, so it stays -1 unless a more row is placed below.
		m_displayMoreIndex = -1;

		int		itemNum		= 0;
		// forceMore marks that a more row may follow. It starts true only for an empty list, so a
		// lone more row can appear, and afterwards it is true only right after the last entry has
		// been placed.
		bool	forceMore	= (m_serverEntries.Count == 0);

		//--- リストアイテムの生成 ---//
		for (int i = 0; i < NumListItem; i++)
		{
			DisplayFriendEntry entry = m_displayEntries[i];

			// Every pooled row is cleared and hidden first, so rows outside the window stay
			// hidden.
			entry.m_serverEntry = null;
			entry.m_listItem.SetActive( false );

			if (i < m_displayCount)
			{
				int serverIndex = i + m_displayStartIndex;

				if (serverIndex < m_serverEntries.Count)
				{
					itemNum++;

					// Example: 10 entries, start 0, count 30: rows 0-9 get entries, forceMore
					// turns true at row 9, and row 10 becomes the more row while m_stillRead is
					// true.
					forceMore				= (serverIndex == (m_serverEntries.Count - 1));
					entry.m_serverEntry		= m_serverEntries[serverIndex];

					SetupDisplayEntry( entry.m_listItem, entry.m_serverEntry );
				}
				else if (m_stillRead && forceMore)
				{
					itemNum++;
					forceMore			= false;
					m_displayMoreIndex	= i;

					SetupMore( entry.m_listItem );
				}
			}
			else if (m_stillRead && forceMore)
			{
				// Rows past m_displayCount can still hold the more row, for example when a bottom
				// shift leaves count 4 and the last entry sits in row 3.
				itemNum++;
				forceMore			= false;
				m_displayMoreIndex	= i;

				SetupMore( entry.m_listItem );
			}

			m_displayEntries[i]	= entry;
		}

		//--- 配置 ---//
		m_displayGrid.sorted	= true;
		// With sorted set, NGUI orders the active rows by name, and the zero-padded names keep
		// that order equal to the row index.
		m_displayGrid.Reposition();
		
		//--- カメラスクロール際の調整 ---//
		m_draggableCamera.UpdateWidgetBounds();
		bool bDisabled = false;
		// itemNum also counts the more row, so 4 entries plus a more row (5) still allow dragging.
		if (itemNum <= NumDisplayFriend)
		{
			// フレンドの数が表示数以下ならドラッグ無効にする
			ResetDragCamera();
			bDisabled = true;
		}
		// Turns every UIDragCamera under this object on or off together, including each row's.
		foreach (var drag in gameObject.GetComponentsInChildren<UIDragCamera>())
		{
			drag.enabled = !bDisabled;
		}

		EventDispatch.GenerateEvent( "OnUpdateContent" );
		
		//--- その他 ---//
		if (m_noFriendLabel != null)
		{
			// An empty list still shows a more row while m_stillRead is true, which keeps itemNum
			// at 1; the label appears only once nothing is left to read.
			m_noFriendLabel.enabled	= (itemNum <= 0);
		}
	}

	/// <summary>
	/// 表示データに従ってリストのアイテムをセットアップする
	/// </summary>
	private void SetupDisplayEntry(GameObject listItem, ServerFriendEntry serverEntry)
	{
		InviteListItemProperties	properties	= listItem.GetComponent<InviteListItemProperties>();
		listItem.SetActive(true);
		properties.infoObj.SetActive(true);
		properties.moreObj.SetActive(false);

		// プロフィール
		properties.nameLabel.text	= serverEntry.m_name;
		LoadPlayerImage(properties, serverEntry);

		// 招待でもらえる報酬
		int		incentiveId	= ServerInterface.SettingState.m_invitBaseIncentive.m_itemId;
		int		numIncentive= ServerInterface.SettingState.m_invitBaseIncentive.m_num;
		string	guideText			= LanguageStrings.First.GetString("INVITE_RINGGET");
		// {0} receives the reward count and {1} the item id, both from the base invite reward
		// setting, so every row shows the same text.
		guideText = string.Format(guideText, numIncentive, incentiveId);
		properties.guidLabel.text	= guideText;
		properties.guidLabel.enabled	= true;

		// ボタン状態を初期化
		if (serverEntry.m_stateFlags != ServerFriendEntry.FriendStateFlags.Invited)
		{
			// An entry flagged Invited loses its button; Coroutine_BeginInviteRequest sets that
			// flag before the server replies, so a rebuild during the wait hides it.
			properties.inviteButton.SetActive(true);
		}
		else
		{
			properties.inviteButton.SetActive(false);
		}
	}

	/// <summary>
	/// 表示データ「もっと見る」をセットアップ
	/// </summary>
	private void SetupMore(GameObject listItem)
	{
		InviteListItemProperties properties = listItem.GetComponent<InviteListItemProperties>();
		listItem.SetActive(true);

		//--- 表示 ---//
		properties.infoObj.SetActive(false);
		properties.moreObj.SetActive(true);
		properties.moreLabel.enabled = true;

		// Hides the loading indicator that Trigger_OnMoreLoadListItemAction turns on, so a rebuilt
		// more row shows its label again.
		properties.throbberObj.SetActive(false);
	}

	/// <summary>
	/// プレイヤー画像取得
	/// </summary>
	private void LoadPlayerImage(InviteListItemProperties properties, ServerFriendEntry serverEntry)
	{
		// The default texture is shown at once. The load is asynchronous and the row may be reused
		// for another friend before it finishes, hence the checks in the callback.
		properties.avatarTexture.mainTexture	= PlayerImageManager.Instance.DefaultTexture;

		PlayerImageManager.Instance.Load(serverEntry.m_hspId, serverEntry.m_url ,
			(url, tex) =>
			{
				if (tex == null)
				{
					return;
				}
				if (properties.avatarTexture == null)
				{
					return;
				}
				// The texture is applied only if the callback's url still matches the url of the
				// entry this row currently shows, and only while the texture component exists.
				DisplayFriendEntry currentEntry;
				if (!FindEntry(properties.gameObject, out currentEntry) ||
					currentEntry.m_serverEntry == null ||
					url != currentEntry.m_serverEntry.m_url)
				{
					return;
				}
				properties.avatarTexture.mainTexture = tex;
			} );
	}

    /// <summary>
	/// 初期化系
	/// </summary>
	private void Initialize()
	{
		// Runs once per component; later enables reuse the rows and registrations made here.
		if (m_initalised == true)
		{
			return;
		}

		m_parentGuiTrigger	= Utils.FindBehaviourInTree<GuiTrigger>(this, m_parentGuiTrigger);
		m_displayGrid		= Utils.FindBehaviourInTree<UIGrid>(this, m_displayGrid);
		
		// These three registrations stay across disable; only the friend list event is registered
		// and unregistered with the enabled state.
		EventDispatch.RegisterInterest("ServerSendInvite_Succeeded", this);
		EventDispatch.RegisterInterest("ServerSendInvite_Failed", this);
		EventDispatch.RegisterInterest("OnGuiTransition", this);
	
		// Edge callbacks drive the window shifts in Trigger_ReachListEdge.
		m_draggableCamera.reachEdgeEvent	= Trigger_ReachListEdge;

		m_serverEntries		= new List<ServerFriendEntry>();
		m_displayEntries	= new List<DisplayFriendEntry>(NumListItem);

		// 31 rows: up to 30 entries plus one more row.
		for (int i = 0; i < NumListItem; i++)
		{
			// 表示用データ
			GameObject listItem	= NGUITools.AddChild(gameObject, m_entryTemplate.gameObject);
			listItem.GetComponent<UIDragCamera>().draggableCamera	= m_draggableCamera;
			// Zero-padded names such as item_000002 and item_000010 sort in index order.
			listItem.name	= string.Format("item_{0:D6}", i);
			listItem.SetActive(false);

			DisplayFriendEntry entry	= new DisplayFriendEntry();
			entry.m_listItem			= listItem;
			m_displayEntries.Add( entry );
		}
		// Kept so ResetDragCamera can restore the scroll origin.
		mCameraInitPos	= m_draggableCamera.transform.localPosition;

		m_draggableCameraHit = m_draggableCamera.GetComponent<UIDraggableCameraHit>();

		m_initalised = true;
	}

	//------------------------------------
	// MonoBehaviour
	//------------------------------------
	private void OnEnable()
	{
		Initialize();

		EventDispatch.RegisterInterest("ServerGetFriendsList_Succeeded", this);
		
		if (m_initalised == true)
		{
			// ここから通信開始
			BeginRequestFriendList();
		}

		// ゲージ＆報酬更新
		m_incentiveGauge.Play(0, 0, 0);
		// Gauge and reward slots stay cleared until the first page arrives and UpdateIncentiveList
		// re-enables the slots it fills.
		for (int i = 0; i < m_incentiveList.Length; i++)
		{
			m_incentiveList[i].Enable = false;
		}
		if (m_noFriendLabel != null)
		{
			m_noFriendLabel.enabled = false;
		}
       
        // The nickname dialog appears on each enable until this tutorial step is marked done.
        if (!(MenuTutorialSystem.Instance.IsDone(Constants.Tutorial.emId._21))) 
        {
			StartCoroutine(DoDialogNickName());
        }
    }

	private void OnDisable()
	{
		EventDispatch.UnregisterInterest("ServerGetFriendsList_Succeeded", this);
		// Rows are kept for reuse; only their content and visibility are reset.
		for (int i = 0; i < m_displayEntries.Count; i++)
		{
			DisplayFriendEntry entry = m_displayEntries[i];
			entry.m_listItem.SetActive(false);
			entry.m_serverEntry = null;
			m_displayEntries[i] = entry;
		}
		if (m_serverEntries != null)
		{
			m_serverEntries.Clear();
		}
		if (mIncentives != null)
		{
			foreach (IncentiveEntry incentive in mIncentives)
			{
				InviteIncentiveItem incentiveItem = incentive.m_item;
				incentiveItem.Clear();
			}
			mIncentives.Clear();
		}
		m_requestStartOffset					= 0;
		mCurrentTotalInvitedFriends				= 0;
		m_displayStartIndex						= 0;
		m_displayCount							= 0;
		m_stillRead								= true;
		ResetDragCamera();
	}

	/// <summary>
	/// ニックネーム登録させる
	/// </summary>
	private IEnumerator DoDialogNickName()
	{
		string message = LanguageStrings.First.GetString("DIALOG_NICKNAME");

		PopupMessage dialog = PopupBase.Create<PopupMessage>(DialogStack.Type.MessagePopup);
        dialog.SetContent(message, true, false, false, false, false);

		GuiTrigger dialogGuiTrigger = DialogStack.GetDialogTrigger(DialogStack.Type.MessagePopup);

		// The loop yields at least one frame before the first Idling check, and the tutorial step
		// is marked done only once the trigger reports idle.
		do
		{
			yield return null;
		} while (!dialogGuiTrigger.Idling);

		MenuTutorialSystem.Instance.UpdateComplete(Constants.Tutorial.emId._21);
	}

	//------------------------------------

	/// <summary>
	/// 表示範囲内のアイテムの画像を読み込む
	/// </summary>
	private void Update()
	{
		//--- アイテムの読み直しチェック ---//
		for (int i = 0; i < NumListItem; i++)
		{
			// Lazy-loads avatars: each frame, a row that shows a friend, lies inside the camera
			// hit range on Y and has a null texture gets a load started.
			DisplayFriendEntry entry = m_displayEntries[i];

			// アイテムの状態は？
			if (! entry.m_listItem.activeSelf)		// 今は使われていない
			{
				continue;
			}
			InviteListItemProperties	properties	= entry.m_listItem.GetComponent<InviteListItemProperties>();
			if (! properties.infoObj.activeSelf)	// 情報が表示されていない
			{
				continue;
			}

			// 画像がnullなら、画像を取得しに行く
			// camera状態によって、draw状態が変わる
			bool isDraw	= m_draggableCameraHit.IsHitY(properties.gameObject.transform.position.y);
			if (isDraw && properties.avatarTexture.mainTexture == null)
			{
				LoadPlayerImage(properties, entry.m_serverEntry);
			}
		}
	}

	/// <summary>
	/// 取得したフレンド、データリストから有効な人だけ
	/// </summary>
	private void UpdateFriendList(List<ServerFriendEntry> friendsList)
	{
		int dataNum		= friendsList.Count;
		for (int i = 0; i < dataNum; i++)
		{
			var localEntry	= friendsList[i];
			// Checks m_hspId against entries already held, including ones added earlier in this
			// same batch, so repeated pages or repeats within one page add nothing.
			if (m_serverEntries.Find((entry) => { return entry.m_hspId == localEntry.m_hspId; }) != null)
			{
				// すでにリストにある
				continue;
			}

			if (localEntry.m_stateFlags == ServerFriendEntry.FriendStateFlags.Invited)
			{
				// すでに招待済み
				continue;
			}

			// リストに追加
			m_serverEntries.Add(localEntry);
		}
	}

	private void UpdateIncentiveList(int totalInvitedFriends,
									 List<ServerItemIncentiveState> incentiveList)
	{
		// ゲージ、報酬データ格納
		mCurrentTotalInvitedFriends		= totalInvitedFriends;
		// Replaced on each first page; states map onto the pre-placed slots in order.
		mIncentives						= new List<IncentiveEntry>();

		int targetIndex	= 0;
		foreach (var state in incentiveList)
		{
			// States beyond the number of slots are dropped; slots past the last state stay
			// disabled from OnEnable.
			if (m_incentiveList.Length <= targetIndex)
			{
				break;
			}

			int itemId		= state.m_itemId;
			int itemNum		= state.m_num;
			int inviteFriends= state.m_inviteNum;
			int additional1	= state.m_additionalInfo1;
			int additional2	= state.m_additionalInfo2;
			// Reached when the threshold is no more than the total, e.g. threshold 5 with 7
			// invites.
			bool isInvited	= (state.m_inviteNum <= totalInvitedFriends);

			InviteIncentiveItem	incentiveItem	= m_incentiveList[targetIndex];
			incentiveItem.Enable				= true;
			incentiveItem.Setup(inviteFriends, itemId, itemNum, additional1, additional2, isInvited);

			IncentiveEntry incentive	= new IncentiveEntry();
			incentive.m_state			= state;
			incentive.m_item			= incentiveItem;
			mIncentives.Add( incentive );

			targetIndex++;
		}
	}

	/// <summary>
	/// Needs mIncentives from UpdateIncentiveList. Example with thresholds 5, 10, 20 and 7 invites:
	/// the first unreached threshold is 10, so min 5, max 10, ratio (7-5)/(10-5)=0.4 and label "7 /
	/// 10".
	/// </summary>
	private void UpdateIncentiveGauge()
	{
		// 焦点は「未達成」の項目なので、一つ前の状態との割合
		int minPoint	= 0;
		int maxPoint	= 0;
		for (int i = 0; i < mIncentives.Count; i++)
		{
			if (mIncentives[i].m_state.m_inviteNum > mCurrentTotalInvitedFriends)
			{
				int prevIndex	= i - 1;

				if (0 <= prevIndex)
				{
					minPoint= mIncentives[prevIndex].m_state.m_inviteNum;
				}
				maxPoint	= mIncentives[i].m_state.m_inviteNum;
				break;
			}
		}

		// Just reaching 10 in that list makes 20 the first unreached threshold, so minPoint is 10
		// and the label reads "10 / 10".
		if (mIncentiveCompleteItem != null)
		{
			// 報酬達成状態なら、フルゲージ
			m_incentiveGauge.PlayCurrent(1.0f);

			// フレンドの人数
			string numFriendText	= mCurrentTotalInvitedFriends.ToString() + " / " + minPoint.ToString();
			m_friendNumLabel.text	= numFriendText;

			StartCoroutine( ParticlePlayCoroutine(m_incentiveCompleteParticles) );
		}
		else if (0 < maxPoint)
		{
			// currentValue never falls below 0 here, since minPoint is a threshold already
			// reached; only the upper end is clamped to 1.
			float standard		= (float)(maxPoint - minPoint);
			float currentValue	= (float)(mCurrentTotalInvitedFriends - minPoint);
			float gaugeRatio	= (currentValue <= standard) ? (currentValue / standard) : 1.0f;
			m_incentiveGauge.PlayCurrent(gaugeRatio);

			// フレンドの人数
			float numFriend			= (float)((mCurrentTotalInvitedFriends <= maxPoint) ? mCurrentTotalInvitedFriends : maxPoint);
			string numFriendText	= numFriend.ToString() + " / " + maxPoint.ToString();
			m_friendNumLabel.text	= numFriendText;
		}
		else
		{
			// the end
			m_incentiveGauge.Play(0, 1.0f);

			// フレンドの人数
			m_friendNumLabel.text	= "-- / --";
		}
	}

	/// <summary>
	/// Stops and clears an effect that is still running, waits one frame, then moves the particles
	/// to the origin of the completion effect and plays them.
	/// </summary>
	private IEnumerator ParticlePlayCoroutine(ParticleSystem particles)
	{
		if (particles.isPlaying)
		{
			particles.Clear();
			particles.Stop();
		}

		yield return null;

		particles.gameObject.transform.parent	= m_incentiveCompleteEffect.gameObject.transform;
		particles.gameObject.transform.localPosition	= Vector3.zero;

		particles.gameObject.SetActiveRecursively(true);
		ParticlePlayer.Play(particles);
	}
	
	/// <summary>
	/// GameObject実体から、ローカルデータを引く
	/// </summary>
	private bool FindEntry(GameObject item, out DisplayFriendEntry retEntry)
	{
		// Compares GameObject references across all pooled rows.
		foreach (DisplayFriendEntry entry in m_displayEntries)
		{
			if (entry.m_listItem == item)
			{
				retEntry = entry;
				return true;
			}
		}

		retEntry	= null;
		return false;
	}

	/// <summary>
	/// サーバー側フレンドリストの状態を招待済みにする
	/// </summary>
	private void UpdateServerFriendsList(ServerFriendEntry prof)
	{
		// Marks the copy held by ServerInterface, found by m_hspId; nothing happens when no copy
		// is found.
		ServerFriendEntry foundEntry	= ServerInterface.FindFriendByID(prof.m_hspId);
		if (foundEntry != null)
		{
			foundEntry.m_stateFlags	= ServerFriendEntry.FriendStateFlags.Invited;
		}
	}

	/// <summary>
	/// フレンドリスト取得
	/// </summary>
	private void BeginRequestFriendList()
	{
		m_isLoading = true;

		tempParam2[0]	= m_requestStartOffset;
		tempParam2[1]	= NumDisplayListFriend;
		EventDispatch.GenerateEvent( "ServerGetFriendsList", tempParam2 );
	}

	/// <summary>
	/// カメラドラッグを初期化
	/// </summary>
	private void ResetDragCamera()
	{
		// Also stops edge watching; Event_OnGuiTransition turns it back on when a transition ends.
		m_draggableCamera.transform.localPosition	= mCameraInitPos;
		m_draggableCamera.watchReachEdge			= false;
	}

	/// <summary>
	/// 画面系の操作可否
	/// </summary>
	private void SetEnableButtons(bool enable)
	{
		m_parentGuiTrigger.SetActivePanelButtons(enable);
	}

	//=========================================================
	// EventDispatch
	//=========================================================

	/// <summary>
	/// フレンドリスト取得に成功した
	/// </summary>
	private void Event_ServerGetFriendsList_Succeeded(int totalInvitedFriends,
													  List<ServerItemIncentiveState> incentiveList,
													  List<ServerFriendEntry> friendsList,
													  int lastOffset)
	{
		m_isLoading = false;

		// フレンドリスト
		UpdateFriendList(friendsList);

		// プレゼント
		if (m_requestStartOffset == 0)
		{
			// Only the first page feeds reward state into the UI; later pages just add friends.
			UpdateIncentiveList(totalInvitedFriends, incentiveList);

			// ゲージ
			UpdateIncentiveGauge();
		}

		// 続きがなければ、すべて読んだことになる
		if (0 <= lastOffset)
		{
			// A negative lastOffset means the server has nothing further, and RelocationListItem
			// then places no more row.
			m_stillRead			= true;
			m_requestStartOffset= lastOffset + 1;
		}
		else
		{
			m_stillRead			= false;
			m_requestStartOffset= -1;
		}

		// GUI反映と画面初期化
		m_displayCount	= NumDisplayListFriend;
		RelocationListItem();
		m_draggableCamera.Reset();
	}

	/// <summary>
	/// 招待リクエストに成功
	/// </summary>
	private void Event_ServerSendInvite_Succeeded(ServerPlayerState playerState,
												  List<ServerPresentState> incentiveList)
	{
		// 同意確認の吹き出しを閉じる
		DialogStack.HideDialog();

		// 招待数はインクリメント
		mCurrentTotalInvitedFriends++;
		// Only a threshold exactly equal to the new count starts the completion sequence, and at
		// most one, since the loop stops at the first match.
		for (int i = 0; i < mIncentives.Count; i++)
		{
			IncentiveEntry	entry	= mIncentives[i];
			if (entry.m_state.m_inviteNum == mCurrentTotalInvitedFriends)
			{
				// 「招待数＝報酬」の関係が保持されているため、備えて保持しておく
				mIncentiveCompleteItem	= entry.m_item;
				// Runs when the gauge animation finishes: the slot is marked complete, the pending
				// item is cleared, and the gauge is rewound and redrawn toward the next threshold.
				m_incentiveGauge.SetPlayEndEvent( () =>
				{	// ゲージ演出が終了したら、ご褒美を有効化
					mIncentiveCompleteItem.SetupIncentiveComplete(true);
					mIncentiveCompleteItem	= null;

					// ゲージは巻き戻しておく
					m_incentiveGauge.Play(0, 0, 0);
					UpdateIncentiveGauge();
				} );
				break;
			}
		}

		// ゲージ
		UpdateIncentiveGauge();

		// フレンドリスト更新
		m_serverEntries.Remove(m_stagedEntry.m_serverEntry);

		// The removed entry is the one staged when the row was tapped; relocating moves later
		// entries up into its row.
		RelocationListItem();

		// Lets the next edge callback keep loopY on even if the window does not move.
		m_removeListItemNow	= true;

		// 完了
		m_stagedEntry	= null;

		// 報酬を受け取る
		StartCoroutine( Coroutine_ConfirmAcquiredIncentives(incentiveList) );
	}

	/// <summary>
	/// 招待リクエストに失敗
	/// </summary>
	private void Event_ServerSendInvite_Failed(ServerInterface.StatusCode statusCode)
	{
		// 同意確認の吹き出しを閉じる
		DialogStack.HideDialog();

		// Only the screen buttons are restored here; the staged row keeps its hidden invite button
		// and its local Invited flag.
		SetEnableButtons(true);
	}

	private void Event_OnGuiTransition(bool started)
	{
		// 画面遷移中はリスト端の監視を止める
		if (started)
		{
			m_draggableCamera.watchReachEdge	= false;
		}
		else
		{
			m_draggableCamera.watchReachEdge	= true;
		}
	}
	
	//=========================================================
	// ボタン・スクロール外から
	//=========================================================

	/// <summary>
	/// リストアイテムを選択された
	/// </summary>
	public void Trigger_OnFriendInviteListItemAction(GameObject itemGameObject)
	{
		DisplayFriendEntry entry;
		// Objects that are not pooled rows are ignored.
		if (FindEntry(itemGameObject, out entry))
		{
			// ここまで来たらインタラクティブ禁止
			InviteListItemProperties properties	= entry.m_listItem.GetComponent<InviteListItemProperties>();
			// Hidden at once so the row cannot be tapped again while the dialog is open; the
			// cancel path shows it again.
			properties.inviteButton.SetActive(false);

			// 招待するフレンドの控え
			m_stagedEntry	= entry;

            string body;
			// With talkFlag off only a notice is shown, and its OK also runs the cancel path, so
			// no invite is sent.
			if (SettingParam.Instance.talkFlag)
			{
	            body			= LanguageStrings.First.GetString("DIALOG_LINE_INVITE_FRIEND_BODY");

				PopupMessage dialog		= PopupBase.Create<PopupMessage>(DialogStack.Type.MessagePopup);
				dialog.SetAcceptCancelContent(body);
				dialog.TriggerOkButton		= Trigger_FriendInviteConfimationOK;
				dialog.TriggerCloseButton	= dialog.TriggerBackButton	= Trigger_FriendInviteConfimationCancel;
			}
			else
			{
				body = LanguageStrings.First.GetString("ATTENTION_TALK_OFF");
				
				PopupMessage dialog		= PopupBase.Create<PopupMessage>(DialogStack.Type.MessagePopup);
				dialog.SetMessageContent(body);
				dialog.TriggerOkButton		= Trigger_FriendInviteConfimationCancel;
				dialog.TriggerCloseButton	= dialog.TriggerBackButton	= Trigger_FriendInviteConfimationCancel;
			}

			// ダイアログ表示中は画面のボタンを無効化
            SetEnableButtons(false);
		}
	}

	/// <summary>
	/// 友達一覧の「もっと見る」を選択した
	/// </summary>
	public void Trigger_OnMoreLoadListItemAction()
	{
		// Taps during a request are ignored; m_displayMoreIndex is only meaningful while a more
		// row is shown.
		if (m_isLoading == false)
		{
			// 「もっと見る」を読み込み中表示にする
			GameObject			itemGameObject		= m_displayEntries[m_displayMoreIndex].m_listItem;
			InviteListItemProperties properties		= itemGameObject.GetComponent<InviteListItemProperties>();
			properties.moreLabel.enabled			= false;
			properties.throbberObj.SetActive(true);

			// ここから通信開始
			BeginRequestFriendList();
		}
	}

	/// <summary>
	/// 招待確認に対するYesの応答
	/// </summary>
	private void Trigger_FriendInviteConfimationOK()
	{
		// 直前のダイアログが終了するまで待って処理の開始を待つ
		StartCoroutine( Coroutine_BeginInviteRequest() );
	}

	/// <summary>
	/// 招待確認に対してのCancel応答
	/// </summary>
	private void Trigger_FriendInviteConfimationCancel()
	{
		// ボタンを再活性化
		InviteListItemProperties properties	= m_stagedEntry.m_listItem.GetComponent<InviteListItemProperties>();
		properties.inviteButton.SetActive(true);

		// ここから戻れる
		SetEnableButtons(true);
	}

	private void Trigger_ConfirmIncentive(GameObject callerObject)
	{
		// Callers without an InviteIncentiveItem are ignored.
		InviteIncentiveItem incentiveItem	= callerObject.GetComponent<InviteIncentiveItem>();
		if (incentiveItem == null)
		{
			return;
		}

		StartCoroutine( Coroutine_ConfirmIncentives(incentiveItem) );
	}

	private void Trigger_ReachListEdge(UIDraggableCamera.emReachType reachType)
	{
		// 基本はリスト数
		int listItemNum		= m_serverEntries.Count;
		int moreItemNum		= 0;
		if (0 <= m_displayMoreIndex)
		{
			// 最終項目に「もっと」が含まれる
			moreItemNum		= 1;
		}

		//--- 表示範囲の算出 ---//
		int newDisplayStartIdx		= 0;
		int listItemCount			= 0;

		if (reachType == UIDraggableCamera.emReachType.Top)
		{
			// Top example: start 26 gives a new start of 0 and count 30, keeping the previous
			// first 4 rows in view; start 10 gives -16, so count becomes 14 and start 0.
			newDisplayStartIdx		= (m_displayStartIndex - NumDisplayListFriend + NumDisplayFriend);

			listItemCount			= m_displayStartIndex - newDisplayStartIdx + NumDisplayFriend;
			if (newDisplayStartIdx < 0)
			{
				listItemCount		= NumDisplayListFriend + newDisplayStartIdx;
				newDisplayStartIdx	= 0;
			}
		}
		else if (reachType == UIDraggableCamera.emReachType.Bottom)
		{
			// Bottom example: start 0 with 100 entries and no more row gives a new start of 26 and
			// count 30; a more row adds 1 to both.
			newDisplayStartIdx		= (m_displayStartIndex + NumDisplayListFriend) - NumDisplayFriend + moreItemNum;
			
			listItemCount			= newDisplayStartIdx - m_displayStartIndex + NumDisplayFriend;
			if (listItemNum < newDisplayStartIdx + NumDisplayFriend )
			{
				// Near the end the window is pulled back to the last 4 entries. For example, with
				// 28 entries and a more row, 27 becomes 24 and count 4, and the more row fills the
				// row after them.
				newDisplayStartIdx	-= (NumDisplayFriend - (listItemNum - newDisplayStartIdx));
				listItemCount		= NumDisplayFriend;
			}
		}

		//--- 表示切り替えYes/No ---//
		if (! ((m_displayStartIndex == newDisplayStartIdx) || // endに到達
			   (newDisplayStartIdx < 0) || (listItemNum <= newDisplayStartIdx)) )
		{
			// The window moves only when the start changes and stays between 0 and the entry count
			// minus one; otherwise loopY is turned off, unless an entry was just removed.
			m_displayStartIndex	= newDisplayStartIdx;
			m_displayCount		= listItemCount;
			RelocationListItem();

			// 移動できるようにしておく
			m_draggableCamera.loopY	= true;
		}
		else if (m_removeListItemNow)
		{
			// リスト項目を削除した直後は移動可能にしておく
			m_draggableCamera.loopY	= true;
		}
		else
		{
			m_draggableCamera.loopY	= false;
		}
		m_removeListItemNow	= false;
	}
	
	/// <summary>
	/// 招待リクエスト開始
	/// </summary>
	private IEnumerator Coroutine_BeginInviteRequest()
	{
		// 直前のダイアログが終了するまで待って処理の開始を待つ
		GuiTrigger guiTrigger = DialogStack.GetDialogTrigger(DialogStack.Type.MessagePopup);
		// Waits for the confirmation popup's trigger to report idle, yielding at least one frame
		// first.
		do
		{
			yield return null;
		} while(!(guiTrigger.Idling));

		// Set before sending, so a rebuild while waiting hides this row's invite button.
		m_stagedEntry.m_serverEntry.m_stateFlags = ServerFriendEntry.FriendStateFlags.Invited;

		object[] parameters	= new object[1];
		parameters[0]	= m_stagedEntry.m_serverEntry.m_hspId;
		EventDispatch.GenerateEvent( "ServerSendInvite", parameters );

		DialogContent_ServerInfo.Display(DialogContent_ServerInfo.Type.WaitingForServer);
	}

	/// <summary>
	/// 招待で獲得した報酬を順に表示する
	/// </summary>
	/// <param name="incentiveList">獲得した報酬</param>
	private IEnumerator Coroutine_ConfirmAcquiredIncentives(List<ServerPresentState> incentiveList)
	{
		// Waits a frame first; with an empty list it only clears the flag and re-enables buttons.
		yield return null;

		GuiTrigger	guiTrigger	= null;
		int numIncentive		= incentiveList.Count;
		for (int i = 0; i < numIncentive; i++)
		{
			// On the first pass guiTrigger is null, so this waits one frame; later it waits until
			// the previous popup's trigger is idle.
			do
			{
				yield return null;
			} while((guiTrigger != null) && !(guiTrigger.Idling));
			guiTrigger				= null;

			bool doneChecked		= false;
			int incentiveId = incentiveList[i].m_itemId;
			// メッセージ生成
			if (Constants.GetIdType(incentiveId) == Constants.Type.ChaoIDStart)
			{
				// チャオ用ウィンドウ引渡し情報
				int chaoLevel		= incentiveList[i].m_additionalInfo2;

				PopupChao dialog = PopupBase.Create<PopupChao>(DialogStack.Type.ChaoPopup);
				dialog.SetContentByLevel(incentiveId, chaoLevel, false);
				dialog.SetButtonType(PopupChao.emOkButtonType.LeaderOrSub);
				// Every button of the popup only marks this reward as seen; the wait below holds
				// back the next one until then.
				dialog.TriggerBackButton	= dialog.TriggerCloseButton	= dialog.TriggerSubButton	= dialog.TriggerLeaderButton	= () => {
					doneChecked				= true;
				};
				guiTrigger = DialogStack.GetDialogTrigger(DialogStack.Type.ChaoPopup);
			}
			else
			{
				// リング報酬用ウィンドウ引渡し情報
				int		itemNum;
				string	message;
				itemNum					= incentiveList[i].m_num;
				message					= DataMediator.MakeAcquiredMessage(incentiveId, itemNum);

				PopupReward dialog = PopupBase.Create<PopupReward>(DialogStack.Type.RewardPopup);
				dialog.SetContent(incentiveId, message, itemNum);
				dialog.TriggerBackButton	= dialog.TriggerCloseButton	= dialog.TriggerOkButton	= () => {
					doneChecked				= true;
				};
				guiTrigger = DialogStack.GetDialogTrigger(DialogStack.Type.RewardPopup);
			}

			do
			{
				yield return null;
			} while(!doneChecked);
		}

		// Ends the removal window even if no edge callback came.
		m_removeListItemNow	= false;

		SetEnableButtons(true);
	}

	/// <summary>
	/// 報酬項目の詳細表示
	/// 
	/// incentiveItem : Displayed item for reward
	/// </summary>
	private IEnumerator Coroutine_ConfirmIncentives(InviteIncentiveItem incentiveItem)
	{
		// Buttons are disabled before the popup opens and restored only after its trigger is idle.
		SetEnableButtons(false);

		yield return null;
		
		// 次のダイアログ・メッセージ生成のため
		int			itemId			= incentiveItem.incentiveId;
		int			numItem			= incentiveItem.numIncentive;
		int			chaoLevel		= incentiveItem.additionalValue_2;

		GuiTrigger guiTrigger = null;

		// メッセージ生成
		if (Constants.GetIdType(itemId) == Constants.Type.ChaoIDStart)
		{
			PopupChao dialog = PopupBase.Create<PopupChao>(DialogStack.Type.ChaoPopup);
			dialog.SetContentByLevel(itemId, chaoLevel, true);
			dialog.SetButtonType(PopupChao.emOkButtonType.Ok);
			dialog.SetButtonActive(PopupChao.emButtonPos.Close, false);
			// With the callback cleared, the OK button only closes the popup; the Close button is
			// hidden.
			dialog.TriggerOkButton = null;
			guiTrigger = DialogStack.GetDialogTrigger(DialogStack.Type.ChaoPopup);
		}
		else
		{
			PopupPresent dialog = PopupBase.Create<PopupPresent>(DialogStack.Type.PresentPopup);
			dialog.SetContent(DataMediator.GetItemExpById(itemId), itemId, numItem);
			dialog.TriggerBackButton	= dialog.TriggerCloseButton	= dialog.TriggerOkButton	= null;
			guiTrigger = DialogStack.GetDialogTrigger(DialogStack.Type.PresentPopup);
		}
	
		do
		{
			yield return null;
		} while (!(guiTrigger.Idling));

		SetEnableButtons(true);
	}
}
