/*
 * Shows a scrolling list of friends' rental chao and lets the player pick at most one for the next
 * run. Pages of up to 30 states arrive through EventDispatch, are merged by FriendId into
 * m_serverEntries, and are shown through a pool of 31 reusable items that RelocationListItem binds
 * to a window starting at m_displayStartIndex. Edge scrolling moves that window, and a "more" item
 * fetches the next page. Trigger_Ok copies the choice into the static RentalChao* properties and
 * asks the energy panel to start the game. OnDisable clears the list and paging, so each enable
 * starts from the first page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MenuChaoRental : MonoBehaviour
{
	//==============================================================
	const int NumDisplayRental = 6; // 画面に表示する数
	const int NumDisplayListRental = 30; // 一度に取得するサーバーリストの数
	/// <summary>
	/// One slot more than a page, so a full 30-entry window still leaves slot 30 for the "more"
	/// item.
	/// </summary>
	const int NumListItem = 31;
	
	[SerializeField] UILabel m_noFriendLabel;
	[SerializeField] UIDraggableCamera m_draggableCamera;
	[SerializeField] UIDragPanelContents m_entryTemplate;
	[SerializeField] Texture2D m_defaultAvatar;
	[SerializeField] MenuEnergyPanel m_startGameTarget;
	[SerializeField] MenuHomeWindow m_homeMenu;
	
	GuiTrigger m_parentGuiTrigger;
	UIDraggablePanel m_draggablePanel;
	UIGrid m_displayGrid;
	Belletra.UIDraggableCameraHit m_draggableCameraHit;
	
	/// <summary>
	/// m_timeSinceStartup is the realtime clock when the entry was added, which the lock countdown
	/// subtracts; the two flags follow its chao texture load.
	/// </summary>
	class ChaoRentalEntry
	{
		public ServerChaoRentalState m_serverEntry;
		public float m_timeSinceStartup;
		public bool m_loading;
		public bool m_loaded;
	}
	
	/// <summary>
	/// Being a class, one instance is shared by m_displayEntries, the lookup helpers and the popup
	/// callbacks.
	/// </summary>
	class DisplayRentalEntry
	{
		public ChaoRentalEntry m_entry; // 表示されていないアイテムは null
		public GameObject m_listItem;
		public ChaoRentalListItemProperties m_listItemProps;
	}
	
	List<ChaoRentalEntry> m_serverEntries;
	List<DisplayRentalEntry> m_displayEntries;
	Vector3 mCameraInitPos;
	
	/// <summary>
	/// Pool slot showing the "more" item, or -1 when none; the bottom-edge jump advances one extra
	/// row while it is set.
	/// </summary>
	int m_displayMoreIndex = -1;
	
	bool m_existSelectedEntry;
	/// <summary>
	/// True whenever RentalChaoFriendId is not the empty string; Event_OnGameReset and an OK with
	/// no selection set it back to empty.
	/// </summary>
	public static bool IsRentaledChao
	{
		get { return (string.Empty != RentalChaoFriendId); }
	}
	/// <summary>
	/// Static so the choice outlives this menu; only Trigger_Ok fills these with real values, and
	/// Event_OnGameReset zeroes them.
	/// </summary>
	public static string RentalChaoFriendId { get; private set; }
	public static int RentalChaoId { get; private set; }
	public static int RentalChaoLevel { get; private set; }
	public static int RentalChaoPowerUpLevel { get; private set; }
	ChaoRentalEntry m_stagedEntry;
	ChaoRentalEntry m_selectedEntry;
	
	bool m_inialised = false;
	
	// リスト
	int m_requestStartOffset;
	/// <summary>
	/// m_displayStartIndex is the m_serverEntries index bound to slot 0, and m_displayCount is how
	/// many slots may take entries; m_stillRead records whether more pages exist, and m_isLoading
	/// whether a request still awaits its result.
	/// </summary>
	int m_displayStartIndex;
	int m_displayCount;
	bool m_stillRead = true;
	bool m_isLoading;
	
	string PLAYER_PREFS_KEY = "EnergyBoost";
	
	object[] tempParam1 = new object[1];
	/// <summary>
	/// Reused for every page request: [0] is the start offset and [1] the page size.
	/// </summary>
	object[] tempParam2 = new object[2];
	
	//------------------------------------------------------------------
	private void RelocationListItem()
	{
		// Unbinds and hides all 31 slots, then binds slots below m_displayCount to entries from
		// m_displayStartIndex on; if more pages remain, the slot right after the last loaded entry
		// becomes "more". Example: 12 entries with start 0 and count 30 put entries in slots 0–11
		// and "more" in slot 12; 60 entries with start 30 fill slots 0–29 and put "more" in slot
		// 30.
		m_displayMoreIndex = -1;
		int usedItemCount = 0;
		bool isLastIndex = false;
		for (int i = 0; i < NumListItem; ++i)
		{
			DisplayRentalEntry displayEntry = m_displayEntries[i];
			displayEntry.m_entry = null;
			displayEntry.m_listItem.SetActive(false);
			if (i < m_displayCount)
			{
				int entryNumber = (i + m_displayStartIndex);
				if (entryNumber < m_serverEntries.Count)
				{
					isLastIndex = (entryNumber == (m_serverEntries.Count - 1));
					displayEntry.m_entry = m_serverEntries[entryNumber];
					SetupDisplayEntry(displayEntry.m_listItem, displayEntry.m_entry);
					usedItemCount++;
				}
				else if ((m_stillRead == true) && (isLastIndex == true))
				{
					isLastIndex = false;
					m_displayMoreIndex = i;
					SetupMore(displayEntry.m_listItem);
					usedItemCount++;
				}
			}
			else if ((m_stillRead == true) && (isLastIndex == true))
			{
				// Slots at or past m_displayCount only ever host "more", which happens when the
				// window ends exactly at the last loaded entry.
				isLastIndex = false;
				m_displayMoreIndex = i;
				SetupMore(displayEntry.m_listItem);
				usedItemCount++;
			}
			m_displayEntries[i] = displayEntry;
		}
		m_displayGrid.sorted = true;
		m_displayGrid.Reposition();
		m_draggableCamera.UpdateWidgetBounds();

		// With 6 or fewer items everything fits, so the camera returns to its start and every
		// active child UIDragCamera is disabled; otherwise dragging is re-enabled.
		bool setActiveScrollBar = false;
		if (usedItemCount <= NumDisplayRental)
		{
			ResetDragCamera();
			setActiveScrollBar = true;
		}

		UIDragCamera[] dragCameras = this.gameObject.GetComponentsInChildren<UIDragCamera>();
		foreach (UIDragCamera dragCamera in dragCameras)
			dragCamera.enabled = !setActiveScrollBar;

		EventDispatch.GenerateEvent("OnUpdateContent");
	}
	
	/// <summary>
	/// Called for each bound slot on every rebind, so each call restarts the avatar and chao
	/// texture loads.
	/// </summary>
	private void SetupDisplayEntry(GameObject listItem, ChaoRentalEntry entry)
	{
		ChaoRentalListItemProperties props = listItem.GetComponent<ChaoRentalListItemProperties>();
		listItem.SetActive(true);
		props.InfoObj.SetActive(true);
		props.MoreObj.SetActive(false);
		
		// 表示
		props.NameLabel.text = entry.m_serverEntry.Name;
		LoadPlayerImage(props, entry);
		
		string linkFrameSpriteName = GetChaoFrameSpriteName(entry.m_serverEntry.ChaoData.Rarity);
		if (string.Empty != linkFrameSpriteName)
		{
			props.ChaoFrameSprite.spriteName = linkFrameSpriteName;
		}
		else
		{
			GameObject.Destroy(props.ChaoFrameSprite);
		}
		
		string raritySpriteName = GetRaritySpriteName(entry.m_serverEntry.ChaoData.Rarity);
		if (string.Empty != raritySpriteName)
		{
			props.RaritySprite.enabled = true;
			props.RaritySprite.spriteName = raritySpriteName;
		}
		else
		{
			props.RaritySprite.enabled = false;
		}
		
		if (entry.m_serverEntry.ChaoData.Status == ServerChaoData.ChaoStatus.MaxLevel)
		{
			props.LevelLabel.text = "Lv.Max";
		}
		else
		{
			props.LevelLabel.text = "Lv." + entry.m_serverEntry.ChaoData.Level.ToString();
		}
		
		// Levels of 0 or below are passed as -1: 0 becomes -1, while 3 stays 3.
		int powerUpLevel = (0 < entry.m_serverEntry.ChaoData.PowerUpLevel) ? entry.m_serverEntry.ChaoData.PowerUpLevel : -1;
		props.ChaoPowerRank.SetRank(powerUpLevel, ChaoPowerRank.emFormat.NumCount);
		
		// The success callback clears m_loading only after it has applied a texture; the failure
		// callback always marks the load finished.
		entry.m_loaded = false;
		entry.m_loading = true;
		Belletra.DLCManager.Instance.Load(entry.m_serverEntry.ChaoData.Id,
		(result) =>
		{
			if (result == null) return;
			if (null == result.Texture) return;
			if (entry == null) return;
			if (null == props) return;
			if (null == props.ChaoTexture) return;
			props.ChaoTexture.mainTexture = result.Texture;
			entry.m_loaded = true;
			entry.m_loading = false;
		},
		(result) =>
		{
			if (entry == null) return;
			entry.m_loaded = true;
			entry.m_loading = false;
		});
		
		// Labels are reset on every bind because items are reused. Only the selected entry shows
		// CHAO_SET_RESET, and a locked entry hides the select label in favour of the lock label,
		// whose text UpdateTimeRemaining fills.
		props.SelectLabel.text = LanguageStrings.First.GetString("SELECT");
		if (entry.m_serverEntry.IsRentalable == true)
		{
			props.LockLabel.enabled = false;
			
			if ((m_existSelectedEntry == true) && (m_selectedEntry == entry))
			{
				props.SelectLabel.text = LanguageStrings.First.GetString("CHAO_SET_RESET");
			}
		}
		else
		{
			props.LockLabel.enabled = true;
			props.SelectLabel.enabled = false;
		}
	}
	
	/// <summary>
	/// The throbber stays off until Trigger_OnMoreLoadListItemAction swaps it in for the label.
	/// </summary>
	private void SetupMore(GameObject listItem)
	{
		ChaoRentalListItemProperties props = listItem.GetComponent<ChaoRentalListItemProperties>();
		listItem.SetActive(true);
		props.InfoObj.SetActive(false);
		props.MoreObj.SetActive(true);
		
		props.MoreLabel.enabled = true;
		props.ThrobberObj.SetActive(false);
	}

	private void LoadPlayerImage(ChaoRentalListItemProperties properties, ChaoRentalEntry entry)
	{
		// The default texture goes in first so a reused item does not keep its previous entry's
		// avatar while this load runs.
		properties.AvatarTexture.mainTexture = PlayerImageManager.Instance.DefaultTexture;
		PlayerImageManager.Instance.Load(entry.m_serverEntry.FriendId, entry.m_serverEntry.Url, (url, tex) =>
		{
			if (null == tex) return;
			if (null == properties) return;
			if (null == properties.AvatarTexture) return;
			// List items are reused for other entries, so an image that arrives after the item
			// has moved on to a different entry is dropped.
			DisplayRentalEntry slotEntry;
			if (!FindEntryFromDisplayList(properties.gameObject, out slotEntry) || slotEntry.m_entry != entry) return;
			properties.AvatarTexture.mainTexture = tex;
		});
	}

	/// <summary>
	/// Runs its body once. It finds the parent trigger and grid, registers the reset, suspend and
	/// transition events (which OnDisable does not remove), hooks the edge callback and builds the
	/// pool. Start and OnEnable both call it because Unity runs OnEnable first.
	/// </summary>
	private void Initialize()
	{
		if (m_inialised == true)
		{
			return;
		}
		
		m_parentGuiTrigger = Utils.FindBehaviourInTree<GuiTrigger>(this, m_parentGuiTrigger);
		m_displayGrid = Utils.FindBehaviourInTree<UIGrid>(this, m_displayGrid);

		EventDispatch.RegisterInterest("OnGameReset", this);
		EventDispatch.RegisterInterest("OnGameSuspended", this);
		
		EventDispatch.RegisterInterest("OnGuiTransition", this);
		
		// ドラッグパネル
		m_draggableCamera.reachEdgeEvent = Trigger_ReachListEdge;
		
		// デフォルトサーバーリストの生成
		m_serverEntries = new List<ChaoRentalEntry>();
		// 表示アイテムリストの生成
		m_displayEntries = new List<DisplayRentalEntry>(NumListItem);
		for (int i = 0; i < NumListItem; ++i)
		{
			GameObject listItemObj = NGUITools.AddChild(this.gameObject, m_entryTemplate.gameObject);
			listItemObj.GetComponent<UIDragCamera>().draggableCamera = m_draggableCamera;
			// Zero-padded names keep name order equal to pool order for the sorted grid:
			// item_000010 follows item_000009, whereas item_10 would sort before item_9.
			listItemObj.name = string.Format("item_{0:D6}", i);
			listItemObj.SetActive(false);
			
			DisplayRentalEntry newEntry = new DisplayRentalEntry();
			newEntry.m_listItem = listItemObj;
			newEntry.m_listItemProps = listItemObj.GetComponent<ChaoRentalListItemProperties>();
			
			m_displayEntries.Add(newEntry);
		}
		
		if (m_noFriendLabel != null)
		{
			int itemId = ServerInterface.SettingState.m_invitBaseIncentive.m_itemId;
			int num = ServerInterface.SettingState.m_invitBaseIncentive.m_num;
			string itemName = Belletra.DataMediator.GetNameById(itemId);
			string defaultText = LanguageStrings.First.GetString("NO_RENTAL");
			defaultText = string.Format(defaultText, num, itemName);
			m_noFriendLabel.text = defaultText;
		}
		
		mCameraInitPos = m_draggableCamera.transform.localPosition;
		
		m_draggableCameraHit = m_draggableCamera.GetComponent<Belletra.UIDraggableCameraHit>();
		
		m_inialised = true;
	}
	
	//------------------------------------------------------------------
	void Start()
	{
		Initialize();
	}
	
	/// <summary>
	/// Each enable clears any previous rental choice, listens for page results and requests the
	/// first page; when EnergyStorage holds 5 or more, it may also show the energy boost popup.
	/// </summary>
	void OnEnable()
	{
		Initialize();
		m_parentGuiTrigger.SetActivePanelButtons(true);
		
		// 初期化
		Event_OnGameReset();
		
		// イベント登録
		EventDispatch.RegisterInterest("ServerGetChaoRentalStates_Succeeded", this);
		
		if (m_inialised == true)
		{
			// レンタルチャオデータ取得
			BeginRequestRentalList();
			
			if (EnergyStorage.Count < 5)
			{
				return;
			}
			// The popup shows at most once per local calendar day. The saved close time and now
			// (device Unix time plus server TimeDifference) are compared by day, month and year,
			// and the default "0" means never closed. Closed at 23:50 on the 3rd and reopened at
			// 00:10 on the 4th, the days differ and the popup shows again.
			bool closedToday = true;
			long currentUnixTime = Belletra.Utility.GetCurrentUnixTime() + BelletraComponents.Instance.TimeDifference;
			string defValue = 0L.ToString();
			string lastClosedTime = PlayerPrefs.GetString(this.PLAYER_PREFS_KEY, defValue);
			if (lastClosedTime == "0")
			{
				closedToday = false;
			}
			else
			{
				System.DateTime lastClosedDate = Belletra.Utility.GetLocalDateTime(long.Parse(lastClosedTime));
				System.DateTime currentDate = Belletra.Utility.GetLocalDateTime(currentUnixTime);
				if (lastClosedDate.Day != currentDate.Day)
				{
					closedToday = false;
				}
				if (lastClosedDate.Month != currentDate.Month)
				{
					closedToday = false;
				}
				if (lastClosedDate.Year != currentDate.Year)
				{
					closedToday = false;
				}
			}
			if (!closedToday)
			{
				PopupEnergyBoost popupEnergyBoost = PopupBase.Create<PopupEnergyBoost>(DialogStack.Type.EnergyBoostPopup);
				popupEnergyBoost.SetContent(ServerInterface.EnergyBoostState);
				popupEnergyBoost.VisibleBackButton = false;
				// OK and close share one delegate that saves the currentUnixTime captured in this
				// OnEnable, so either button suppresses the popup for the rest of that day.
				popupEnergyBoost.TriggerOkButton = (popupEnergyBoost.TriggerCloseButton = delegate()
				{
					PlayerPrefs.SetString(this.PLAYER_PREFS_KEY, currentUnixTime.ToString());
					PlayerPrefs.Save();
				});
				return;
			}
		}
	}

	/// <summary>
	/// Indexed by rarity. Index 0 is empty, which makes SetupDisplayEntry hide the rarity
	/// sprite.
	/// </summary>
	private readonly string[] s_RaritySpriteNameTable = new string[]
	{
		string.Empty,
		"icon_rare_r_00",
		"icon_rare_sr_00"
	};

	private readonly string[] s_ChaoFrameSpriteNameTable = new string[]
	{
		"frame_chao_n_01",
		"frame_chao_r_01",
		"frame_chao_sr_01"
	};

	/// <summary>
	/// Resets for the next visit: energy boost off, page results no longer heard, slots hidden,
	/// unbound and given the unselected sprite, entries dropped, paging back to offset 0, camera
	/// reset and player images unloaded.
	/// </summary>
	void OnDisable()
	{
		m_startGameTarget.enableEnergyBoost = false;
		
		// イベント登録を解除
		EventDispatch.UnregisterInterest("ServerGetChaoRentalStates_Succeeded", this);
		
		// 選択・フォーカスを解除
		if (m_displayEntries != null)
		{
			for (int i = 0; i < m_displayEntries.Count; ++i)
			{
				DisplayRentalEntry displayEntry = m_displayEntries[i];
				displayEntry.m_listItem.SetActive(false);
				displayEntry.m_listItemProps.SelectSprite.spriteName = "bt_m_blue_00";
				displayEntry.m_entry = null;
			}
		}
		
		if (m_serverEntries != null)
		{
			m_serverEntries.Clear();
		}
		
		// リスト関係
		m_requestStartOffset = 0;
		m_displayStartIndex = 0;
		m_displayCount = 0;
		m_stillRead = true;
		
		ResetDragCamera();
		
		PlayerImageManager.Instance.Unload();
	}
	
	
	//------------------------------------------------------------------
	void Update()
	{
		UpdateAllEntryTimeRemainging();
	}
	
	private void UpdateAllEntryTimeRemainging()
	{
		if (m_displayEntries == null) return;
		foreach (DisplayRentalEntry entry in m_displayEntries)
		{
			UpdateTimeRemaining(entry);
		}
	}
	
	/// <summary>
	/// For a bound slot, reloads a missing avatar once the item lies in the camera's view, then
	/// shows the select label when the entry is rentable or the countdown when it is locked.
	/// </summary>
	private void UpdateTimeRemaining(DisplayRentalEntry displayEntry)
	{
		if (displayEntry.m_entry == null) return;
		
		ChaoRentalListItemProperties props = displayEntry.m_listItem.GetComponent<ChaoRentalListItemProperties>();
		
		if (props.InfoObj.activeSelf == true)
		{
			bool isInDraggableCameraView = m_draggableCameraHit.IsHitY(props.gameObject.transform.position.y);
			if (isInDraggableCameraView == true)
			{
				if (props.AvatarTexture.mainTexture == null)
				{
					LoadPlayerImage(props, displayEntry.m_entry);
				}
			}
		}
		
		if (displayEntry.m_entry.m_serverEntry.IsRentalable == true)
		{
			displayEntry.m_listItemProps.LockLabel.enabled = false;
			displayEntry.m_listItemProps.SelectLabel.enabled = true;
		}
		else
		{
			// remaining = NextRentalAt − LastNetServerTime − seconds since the entry was added,
			// with the elapsed part truncated toward zero. Example: a gap of 3700 with the entry
			// added 100.4 s ago gives 3600, which is 1 h 0 min, so the hours branch formats 1 and
			// 0.
			float realtimeSinceStartup = Time.realtimeSinceStartup;
			float repairedTime = displayEntry.m_entry.m_timeSinceStartup - realtimeSinceStartup;
			
			long remaining = (displayEntry.m_entry.m_serverEntry.NextRentalAt - BelletraComponents.Instance.LastNetServerTime) + (long)repairedTime;
			TimeSpan remainingTs = TimeSpan.FromSeconds(remaining);

			if (0 < remainingTs.Days)
			{
				string label = LanguageStrings.First.GetString("STATS_TIME_DAYS_HOURS");
				displayEntry.m_listItemProps.LockLabel.text = string.Format(label, remainingTs.Days, remainingTs.Hours);
			}
			else if (0 < remainingTs.Hours)
			{
				string label = LanguageStrings.First.GetString("STATS_TIME_MINUTES_HOURS");
				displayEntry.m_listItemProps.LockLabel.text = string.Format(label, remainingTs.Hours, remainingTs.Minutes);
			}
			else if (0 < remainingTs.Minutes)
			{
				string label = LanguageStrings.First.GetString("STATS_TIME_MINUTES");
				displayEntry.m_listItemProps.LockLabel.text = string.Format(label, remainingTs.Minutes);
			}
			else if (0 < remainingTs.Seconds)
			{
				string label = LanguageStrings.First.GetString("STATS_TIME_MINUTES");
				displayEntry.m_listItemProps.LockLabel.text = string.Format(label, 1);
			}
			else
			{
				// At zero or below, the entry is shown as rentable and its NextRentalAt is zeroed.
				displayEntry.m_listItemProps.LockLabel.enabled = false;
				displayEntry.m_listItemProps.SelectLabel.enabled = true;
				displayEntry.m_entry.m_serverEntry.NextRentalAt = 0;
			}
		}
	}
	
	/// <summary>
	/// Only rarities 1 and 2 index the table directly; any other value falls back to index 0.
	/// Rarity 5, for example, gives the empty name and never reads outside the table.
	/// </summary>
	private string GetRaritySpriteName(int rarity)
	{
		switch(rarity)
		{
		case 1:
		case 2:
			return s_RaritySpriteNameTable[rarity];
		}
		return s_RaritySpriteNameTable[0];
	}
	
	private string GetChaoFrameSpriteName(int rarity)
	{
		switch(rarity)
		{
		case 1:
		case 2:
			return s_ChaoFrameSpriteNameTable[rarity];
		}
		return s_ChaoFrameSpriteNameTable[0];
	}
	
	
	/// <summary>
	/// On a miss, returns false with a new empty entry rather than null, so callers must test the
	/// result.
	/// </summary>
	private bool FindEntryFromDisplayList(GameObject item, out DisplayRentalEntry retEntry)
	{
		foreach(DisplayRentalEntry displayEntry in m_displayEntries)
		{
			if (displayEntry.m_listItem == item)
			{
				retEntry = displayEntry;
				return true;
			}
		}
		
		retEntry = new DisplayRentalEntry();
		return false;
	}
	
	/// <summary>
	/// Returns false once the entry has scrolled out of the window; the selection callbacks then
	/// skip restoring its button.
	/// </summary>
	private bool FindEntryFromDisplayList(ChaoRentalEntry item, out DisplayRentalEntry retEntry)
	{
		foreach(DisplayRentalEntry displayEntry in m_displayEntries)
		{
			if (displayEntry.m_entry == item)
			{
				retEntry = displayEntry;
				return true;
			}
		}
		
		retEntry = new DisplayRentalEntry();
		return false;
	}
	
	private void DisplayConfirmDialog(ServerChaoRentalState chaoState,
	                                  PopupChao.emOkButtonType buttonType,
	                                  PopupBase.TriggerEvent okEvent,
	                                  PopupBase.TriggerEvent cancelEvent)
	{
		PopupChao popup = PopupBase.Create<PopupChao>(DialogStack.Type.ChaoPopup);
		ServerChaoState serverChaoState = new ServerChaoState(chaoState.ChaoData);
		popup.SetContentByState(serverChaoState, false);
		popup.SetButtonType(buttonType);
		popup.TriggerOkButton = okEvent;
		popup.TriggerBackButton = cancelEvent;
		popup.TriggerCloseButton = cancelEvent;
	}
	
	//==============================================================
	private void UpdateRentalList(List<ServerChaoRentalState> stateList)
	{
		int stateListCount = stateList.Count;
		for (int i = 0; i < stateListCount; ++i)
		{
			ServerChaoRentalState serverEntry = stateList[i];
			ChaoRentalEntry findResult = m_serverEntries.Find(entry => entry.m_serverEntry.FriendId == serverEntry.FriendId);
			if (findResult != null) continue;
			
			ChaoRentalEntry newServerEntry = new ChaoRentalEntry();
			newServerEntry.m_serverEntry = serverEntry;
			newServerEntry.m_timeSinceStartup = Time.realtimeSinceStartup;
			newServerEntry.m_loading = false;
			newServerEntry.m_loaded = false;
			m_serverEntries.Add(newServerEntry);
		}
		
		if (null != m_noFriendLabel)
		{
			// Depends on this page alone: 0 states shows the label, and any other count hides it.
			m_noFriendLabel.gameObject.SetActive((0 >= stateListCount) ? true : false);
		}
	}
	
	private void BeginRequestRentalList()
	{
		m_isLoading = true;
		
		tempParam2[0] = m_requestStartOffset;
		tempParam2[1] = NumDisplayListRental;
		EventDispatch.GenerateEvent("ServerGetChaoRentalStates", tempParam2);
	}
	
	private void ResetDragCamera()
	{
		m_draggableCamera.transform.localPosition = mCameraInitPos;
		m_draggableCamera.watchReachEdge = false;
	}
	
	//==============================================================
	private void Event_ServerGetChaoRentalStates_Succeeded(List<ServerChaoRentalState> stateList, int lastOffset)
	{
		m_isLoading = false;
		
		UpdateRentalList(stateList);
		
		// A lastOffset of 29 makes the next request start at 30; a negative value ends paging and
		// hides "more".
		if (0 <= lastOffset)
		{
			// 続きがある
			m_stillRead = true;
			m_requestStartOffset = (lastOffset + 1);
		}
		else
		{
			// 続きがない
			m_stillRead = false;
			m_requestStartOffset = -1;
		}
		
		// The window start is kept, so entries past the current window appear only after a
		// bottom-edge scroll moves it.
		m_displayCount = NumDisplayListRental;
		RelocationListItem();
		m_draggableCamera.Reset();
	}
	
	private void Event_OnGameReset()
	{
		m_existSelectedEntry = false;
		RentalChaoFriendId = string.Empty;
		RentalChaoId = 0;
		RentalChaoLevel = 0;
		RentalChaoPowerUpLevel = 0;
	}
	
	private void Event_OnGameSuspended()
	{
		Event_OnGameReset();
	}
	
	private void Event_OnGuiTransition(bool started)
	{
		if (started == true)
		{
			m_draggableCamera.watchReachEdge = false;
		}
		else
		{
			m_draggableCamera.watchReachEdge = true;
		}
	}
	
	//==============================================================
	public void Trigger_Ok()
	{
		if (null != m_startGameTarget)
		{
			if (m_existSelectedEntry == true)
			{
				RentalChaoFriendId = m_selectedEntry.m_serverEntry.FriendId;
				RentalChaoId = m_selectedEntry.m_serverEntry.ChaoData.Id;
				RentalChaoLevel = m_selectedEntry.m_serverEntry.ChaoData.Level;
				RentalChaoPowerUpLevel = m_selectedEntry.m_serverEntry.ChaoData.PowerUpLevel;
			}
			else
			{
				RentalChaoFriendId = string.Empty;
				RentalChaoId = 0;
				RentalChaoLevel = 0;
				RentalChaoPowerUpLevel = 0;
			}
			
			m_parentGuiTrigger.SetActivePanelButtons(false);
			
			m_startGameTarget.RequestStartGame(RunModifierStorage.UseItemIDList, RentalChaoFriendId);
		}
	}
	
	//==============================================================
	public void Trigger_OnMoreLoadListItemAction()
	{
		if (m_isLoading == true)
		{
			return; // 取得中ならキャンセル
		}
		
		ChaoRentalListItemProperties listItemProps = m_displayEntries[m_displayMoreIndex].m_listItemProps;
		listItemProps.MoreLabel.enabled = false;
		listItemProps.ThrobberObj.SetActive(true);
		BeginRequestRentalList();
	}
	
	/// <summary>
	/// Locked entries are ignored. With no selection, OK selects this entry. With another friend
	/// selected, OK moves the selection and restores the old button if that item is still bound.
	/// With this friend already selected, the popup shows Remove and OK clears the selection.
	/// </summary>
	public void Trigger_OnChaoRentalListItemAction(GameObject itemGameObject)
	{
		DisplayRentalEntry displayEntry;
		if (FindEntryFromDisplayList(itemGameObject, out displayEntry) == true)
		{
			if (displayEntry.m_entry.m_serverEntry.IsRentalable == false)
			{
				return;
			}
			
			int chaoId = displayEntry.m_entry.m_serverEntry.ChaoData.Id;
			int chaoLevel = displayEntry.m_entry.m_serverEntry.ChaoData.Level;
			
			// 表示設定
			PopupChao.emOkButtonType buttonType = PopupChao.emOkButtonType.Equip;
			PopupBase.TriggerEvent selectEventMethod = null;
			PopupBase.TriggerEvent cancelEventMethos = null;
			
			if (m_existSelectedEntry == false)
			{
				selectEventMethod = () =>
				{
					m_existSelectedEntry = true;
					m_selectedEntry = displayEntry.m_entry;
					displayEntry.m_listItemProps.SelectLabel.text = LanguageStrings.First.GetString("CHAO_SET_RESET");
					displayEntry.m_listItemProps.SelectSprite.spriteName = "bt_s_yellow_00";
				};
				
				cancelEventMethos = () =>
				{
					m_existSelectedEntry = false;
				};
			}
			else
			{
				if (m_selectedEntry.m_serverEntry.FriendId != displayEntry.m_entry.m_serverEntry.FriendId) // 他の表示エントリがセットされているとき
				{
					selectEventMethod = () =>
					{
						DisplayRentalEntry selectedDisplayEntry;
						if (FindEntryFromDisplayList(m_selectedEntry, out selectedDisplayEntry) == true)
						{
							selectedDisplayEntry.m_listItemProps.SelectLabel.text = LanguageStrings.First.GetString("SELECT");
							selectedDisplayEntry.m_listItemProps.SelectSprite.spriteName = "bt_m_blue_00";
						}
						
						displayEntry.m_listItemProps.SelectLabel.text = LanguageStrings.First.GetString("CHAO_SET_RESET");
						displayEntry.m_listItemProps.SelectSprite.spriteName = "bt_s_yellow_00";
						m_selectedEntry = displayEntry.m_entry;
					};
					
					cancelEventMethos = () =>
					{
						// Nop :
					};
				}
				else // 既にセットされているとき
				{
					buttonType = PopupChao.emOkButtonType.Remove;
					
					selectEventMethod = () =>
					{
						DisplayRentalEntry selectedDisplayEntry;
						if (FindEntryFromDisplayList(m_selectedEntry, out selectedDisplayEntry) == true)
						{
							selectedDisplayEntry.m_listItemProps.SelectLabel.text = LanguageStrings.First.GetString("SELECT");
							selectedDisplayEntry.m_listItemProps.SelectSprite.spriteName = "bt_m_blue_00";
						}
						m_existSelectedEntry = false;
						m_selectedEntry = null;
					};
					
					cancelEventMethos = () =>
					{
						// Nop :
					};
				}
			}
			
			DisplayConfirmDialog(displayEntry.m_entry.m_serverEntry, buttonType, selectEventMethod, cancelEventMethos);
		}
	}
	
	/// <summary>
	/// Moves the bound window when the camera reaches an edge, overlapping by 6 rows so the rows in
	/// view stay bound. At the top, the start goes back 24 and clamps at 0 with a shorter count:
	/// start 10 gives start 0 and count 16. At the bottom, it goes forward 24, plus 1 while "more"
	/// shows, then is pulled back so 6 entries remain. Example: 30 entries at start 0 with "more"
	/// give 25, then 24 with count 6, so slots 0–5 show entries 24–29 and slot 6 holds "more".
	/// </summary>
	void Trigger_ReachListEdge(UIDraggableCamera.emReachType reachType)
	{
		int usedItemCount = m_serverEntries.Count;
		int moreIndexValue = 0;
		if(m_displayMoreIndex >= 0)
		{
			moreIndexValue = 1;
		}
		
		int newDispStartIndex = 0;
		int newDispCount = 0;

		if (reachType == UIDraggableCamera.emReachType.Top)
		{
			// 上限
			newDispStartIndex = (m_displayStartIndex - NumDisplayListRental) + NumDisplayRental;
			newDispCount = (m_displayStartIndex - newDispStartIndex) + NumDisplayRental;

			if (0 > newDispStartIndex) {
				newDispCount = NumDisplayListRental + newDispStartIndex;
				newDispStartIndex = 0;
			}
		}
		else if (reachType == UIDraggableCamera.emReachType.Bottom)
		{
			// 下限
			newDispStartIndex = m_displayStartIndex + NumDisplayListRental - NumDisplayRental + moreIndexValue;
			newDispCount = newDispStartIndex - m_displayStartIndex + NumDisplayRental;
			if (NumDisplayRental > usedItemCount - newDispStartIndex)
			{
				newDispStartIndex -= (NumDisplayRental - (usedItemCount - newDispStartIndex));
				newDispCount = NumDisplayRental;
			}
		}

		// The window changes only when the new start differs and falls inside the loaded entries;
		// loopY is switched on after a shift and off otherwise.
		if ((m_displayStartIndex != newDispStartIndex) && (0 <= newDispStartIndex) && (usedItemCount > newDispStartIndex))
		{
			m_displayStartIndex = newDispStartIndex;
			m_displayCount = newDispCount;
			RelocationListItem();
			m_draggableCamera.loopY = true;
		}
		else
		{
			m_draggableCamera.loopY = false;
		}
	}
}
