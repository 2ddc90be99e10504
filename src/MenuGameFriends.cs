/*
 * Shows the player's in-game friends in a fixed pool of 31 reused rows that page through a list
 * fetched from the server in parts, and lets the player request energy from a friend. OnEnable
 * raises ServerGetGameFriendsList; the success event merges the page into m_serverEntries, and
 * RelocationListItem maps a window of that list (m_displayStartIndex, m_displayCount) onto the
 * rows, adding a "more" row while further pages exist. Reaching the top or bottom edge of the
 * dragged camera shifts the window, and the more row fetches the next page. Update counts down
 * pending energy requests and loads avatars for rows in view. OnDisable hides the rows and resets
 * paging.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MenuGameFriends : MonoBehaviour
{
	/// <summary>
	/// Rows that fit in view at once: with this many or fewer rows shown, dragging is turned off,
	/// and edge shifts keep this many rows of overlap.
	/// </summary>
	private const int NumDisplayFriend = 5;
	private const int NumDisplayListFriend = 30;
	/// <summary>
	/// A full window of 30 friends plus one slot for the more row when the last loaded friend sits
	/// in the window's final position.
	/// </summary>
	private const int NumListItem = NumDisplayListFriend + 1; // Display + More Button

	[SerializeField]
	private UIDraggableCamera m_draggableCamera;
	
	[SerializeField]
	private UIDragPanelContents m_entryTemplate;

	[SerializeField]
	private UILabel m_noFriendLabel;

	[SerializeField]
	private Texture2D m_defaultAvatar;

	private UIDraggablePanel m_draggablePanel;
	private UIGrid m_displayGrid;
	
	private Vector3 m_cameraInitPos;
	private Belletra.UIDraggableCameraHit m_draggableCameraHit;

	/// <summary>
	/// One server friend plus the realtime clock value when its expiry was recorded; the countdown
	/// subtracts the time passed since this stamp.
	/// </summary>
	private class GameFriendEntry
	{
		public ServerGameFriendEntry m_serverEntry;
		public float m_timeSinceStartup;
	};
	
	/// <summary>
	/// One pooled row; m_entry is null while the row is empty or is showing the more button.
	/// </summary>
	private class DisplayGameFriendEntry
	{
		public GameFriendEntry m_entry;
		public GameObject m_listItem;
		public LeaderboardListItemProperties m_listItemProps;
	};

	private List<GameFriendEntry> m_serverEntries;
	private List<DisplayGameFriendEntry> m_displayEntries;
	
	/// <summary>
	/// The same object that m_serverEntries holds, so the request-success handler's changes show up
	/// in the list's countdown.
	/// </summary>
	private GameFriendEntry m_stagedEntry;

	private Boolean m_inialised;
	private float m_recieveServerDataTime;
	
	
	/// <summary>
	/// Server offset for the next page request; -1 once the server reports no further pages.
	/// </summary>
	private int m_requestStartOffset;
	private int m_displayStartIndex;
	/// <summary>
	/// Row that currently shows the more button, or -1 when none does.
	/// </summary>
	private int m_displayMoreIndex = -1;
	private int m_displayCount;
	private Boolean m_isLoading;
	private Boolean m_stillRead = true;

	/// <summary>
	/// Reused argument arrays for EventDispatch, so a request does not allocate a new array.
	/// </summary>
	private object[] tempParam1 = new object[1];
	private object[] tempParam2 = new object[2];

	/// <summary>
	/// Clears every row, then refills: rows below m_displayCount show m_serverEntries from
	/// m_displayStartIndex on. For example, with 12 entries, start 0 and count 30, rows 0 to 11
	/// show friends and row 12 becomes the more row if m_stillRead, giving 13 shown.
	/// </summary>
	void RelocationListItem()
	{
		m_displayMoreIndex = -1;
		int shownCount = 0;
		bool canMoreDisplay = false;
		for (int displayIndex = 0; displayIndex < NumListItem; displayIndex++)
		{
			DisplayGameFriendEntry displayEntry = m_displayEntries[displayIndex];
			displayEntry.m_entry = null;
			displayEntry.m_listItem.SetActive(false);
			if (displayIndex < m_displayCount)
			{
				int listIndex = displayIndex + m_displayStartIndex;
				if (listIndex < m_serverEntries.Count)
				{
					shownCount++;
					// True only just after the row holding the last loaded entry, so the more row
					// can only directly follow the end of the list.
					canMoreDisplay = listIndex == m_serverEntries.Count - 1;
					displayEntry.m_entry = m_serverEntries[listIndex];
					SetupDisplayEntry(displayEntry.m_listItem, displayEntry.m_entry);
				}
				else if (m_stillRead && canMoreDisplay)
				{
					canMoreDisplay = false;
					m_displayMoreIndex = displayIndex;
					SetupMore(displayEntry.m_listItem);
					shownCount++;
				}
			}
			else if (m_stillRead && canMoreDisplay)
			{
				// A row past m_displayCount is used only as the more row, when the row before it
				// held the final loaded entry; this is how the 31st slot gets used.
				canMoreDisplay = false;
				m_displayMoreIndex = displayIndex;
				SetupMore(displayEntry.m_listItem);
				shownCount++;
			}
			
			m_displayEntries[displayIndex] = displayEntry;
		}

		m_displayGrid.sorted = true;
		m_displayGrid.Reposition();
		m_draggableCamera.UpdateWidgetBounds();

		// Five rows or fewer fit without scrolling, so the camera goes back to its start and
		// UIDragCamera is disabled on every child row.
		bool disableCameraDrag = false;
		if (shownCount <= NumDisplayFriend)
		{
			ResetDragCamera();
			disableCameraDrag = true;
		}

		UIDragCamera[] uiDragCameras = gameObject.GetComponentsInChildren<UIDragCamera>();
		for (int i = 0; i < uiDragCameras.Length; i++)
		{
			uiDragCameras[i].enabled = !disableCameraDrag;
		}

		EventDispatch.GenerateEvent("OnUpdateContent");

		if (null != m_noFriendLabel)
		{
			// The empty-list label shows only when no row, neither friend nor more, is visible.
			m_noFriendLabel.enabled = 0 >= shownCount;
		}
	}
	
	private void SetupDisplayEntry(GameObject listItem, GameFriendEntry entry)
	{
		LeaderboardListItemProperties listItemProps = listItem.GetComponent<LeaderboardListItemProperties>();
		
		listItem.SetActive(true);
		listItemProps.InfoObj.SetActive(true);
		listItemProps.MoreObj.SetActive(false);
		listItemProps.NameLabel.text = entry.m_serverEntry.m_name;
		listItemProps.SetPanelType(LeaderboardListItemProperties.PanelType.Default);
		listItemProps.SendEnergyBtn.SetActiveRecursively(false);
		listItemProps.RankLabel.text = string.Empty;
		listItemProps.ScoreLabel.text = string.Empty;

		LoadPlayerImage(listItemProps, entry);

		// A row shows either the sent icon or the request button, depending on the friend's
		// request state; the score label is left empty for the countdown to fill.
		listItemProps.EnergySentIcon.SetActiveRecursively(entry.m_serverEntry.IsRequestedEnergy());
		listItemProps.RequestEnergyBtn.SetActiveRecursively(!entry.m_serverEntry.IsRequestedEnergy());
	}
	
	private void SetupMore(GameObject listItem)
	{
		LeaderboardListItemProperties listItemProps = listItem.GetComponent<LeaderboardListItemProperties>();
		
		listItem.SetActive(true);
		listItemProps.InfoObj.SetActive(false);
		listItemProps.MoreObj.SetActive(true);
		listItemProps.MoreLabel.enabled = true;
		listItemProps.ThrobberObj.SetActive(false);
	}

	private void LoadPlayerImage(LeaderboardListItemProperties properties, GameFriendEntry entry)
	{
		// The default texture shows at once; the load callback replaces it later if the image
		// arrives.
		properties.AvatarTexture.mainTexture = PlayerImageManager.Instance.DefaultTexture;
		
		PlayerImageManager.Instance.Load(
			entry.m_serverEntry.m_hspId,
			entry.m_serverEntry.m_url,
			new Action<string, Texture2D>((url, tex) => {
				if (null == tex) { return; }
				if (null == properties) { return; }
				if (null == properties.AvatarTexture) { return; }
				DisplayGameFriendEntry current;
				// Rows are reused, so the image is applied only if this row still shows an entry
				// with the same URL; otherwise a late image could land on another friend's row.
				if (!FindEntryFromDisplayList(properties.gameObject, out current) || null == current.m_entry || url != current.m_entry.m_serverEntry.m_url) { return; }
				
				properties.AvatarTexture.mainTexture = tex;
			}));
	}

	private void Initialize()
	{
		// Start and OnEnable both call this, and OnEnable runs first, so the guard makes the pool
		// get built once.
		if (m_inialised) { return; }

		m_displayGrid = Utils.FindBehaviourInTree<UIGrid>(this, m_displayGrid);
		
		EventDispatch.RegisterInterest("OnGuiTransition", this);
		m_draggableCamera.reachEdgeEvent = Trigger_ReachListEdge;
		
		m_serverEntries = new List<GameFriendEntry>();
		m_displayEntries = new List<DisplayGameFriendEntry>();

		// Builds the 31 rows once, each hidden and tied to the shared draggable camera;
		// zero-padded names keep the sorted grid in slot order.
		for (int index = 0; index < NumListItem; index++)
		{
			GameObject displayGameObject = NGUITools.AddChild(gameObject, m_entryTemplate.gameObject);
			displayGameObject.GetComponent<UIDragCamera>().draggableCamera = m_draggableCamera;
			displayGameObject.name = string.Format("item_{0:D6}", index);
			displayGameObject.SetActive(false);

			DisplayGameFriendEntry displayEntry = new DisplayGameFriendEntry();
			displayEntry.m_listItem = displayGameObject;
			displayEntry.m_listItemProps = displayGameObject.GetComponent<LeaderboardListItemProperties>();
			m_displayEntries.Add(displayEntry);
		}

		m_cameraInitPos = m_draggableCamera.transform.localPosition;
		m_draggableCameraHit = m_draggableCamera.GetComponent<Belletra.UIDraggableCameraHit>();
		m_inialised = true;
	}

	private void Start()
	{
		Initialize();
	}
	
	void OnEnable()
	{
		Initialize();

		EventDispatch.RegisterInterest("ServerGetGameFriendsList_Succeeded", this);
		EventDispatch.RegisterInterest("ServerRequestEnergy_Succeeded", this);
		EventDispatch.RegisterInterest("OnMoreLoadListItemAction", this);
		if (m_inialised)
		{
			// Fetches from m_requestStartOffset, which is 0 on the first enable and after
			// OnDisable.
			BeginRequestGameFriendList();
		}

		if (null != m_noFriendLabel)
		{
			m_noFriendLabel.enabled = false;
		}
	}

	void OnDisable()
	{
		EventDispatch.UnregisterInterest("ServerGetGameFriendsList_Succeeded", this);
		EventDispatch.UnregisterInterest("ServerRequestEnergy_Succeeded", this);
		EventDispatch.UnregisterInterest("OnMoreLoadListItemAction", this);
		
		if (null != m_displayEntries)
		{
			for (int index = 0; index < m_displayEntries.Count; index++)
			{
				DisplayGameFriendEntry displayEntry = m_displayEntries[index];
				displayEntry.m_listItem.SetActive(false);
				displayEntry.m_entry = null;
			}
		}
		
		if (null != m_serverEntries)
		{
			m_serverEntries.Clear();
		}
		
		// Resetting paging makes the next enable reload from the first page into an empty list.
		m_requestStartOffset = 0;
		m_displayStartIndex  = 0;
		m_displayCount       = 0;
		m_stillRead          = true;

		ResetDragCamera();
	}

	void Update()
	{
		UpdateAllEntryTimeRemainging();
	}
	
	
	// **** UTILITY
	bool FindEntryFromDisplayList(GameObject item, out DisplayGameFriendEntry retEntry)
	{
		foreach (DisplayGameFriendEntry entry in m_displayEntries)
		{
			if (entry.m_listItem == item)
			{
				retEntry = entry;
				return true;
			}
		}
		
		// On a miss, returns a new empty row object that is not in the pool.
		retEntry = new DisplayGameFriendEntry();
		return false;
	}

	private void UpdateAllEntryTimeRemainging()
	{
		if (null == m_displayEntries) { return; }
		foreach (DisplayGameFriendEntry entry in m_displayEntries)
		{
			UpdateTimeRemaining(entry);
		}
	}

	private void UpdateTimeRemaining(DisplayGameFriendEntry displayEntry)
	{
		if (displayEntry.m_entry == null) { return; }
		
		LeaderboardListItemProperties processListItem = displayEntry.m_listItem.GetComponent<LeaderboardListItemProperties>();
		// Only friend rows: an avatar that is still null is loaded again once the row's Y position
		// is inside the camera range, as UIDraggableCameraHit.IsHitY reports.
		if (processListItem.InfoObj.activeSelf)
		{
			bool isHitY = m_draggableCameraHit.IsHitY(processListItem.gameObject.transform.position.y);
			if (isHitY && 
				null == processListItem.AvatarTexture.mainTexture)
			{
				LoadPlayerImage(processListItem, displayEntry.m_entry);
			}
		}
		
		if (!displayEntry.m_entry.m_serverEntry.IsRequestedEnergy()) { return; }
		
		// Remaining = expiry minus last server time minus seconds since the stamp; for example
		// 3700 minus 100 gives 3600 seconds, which is 1 hour and 0 minutes and takes the
		// hours-and-minutes format.
		long spentSeconds = (long) (Time.realtimeSinceStartup - displayEntry.m_entry.m_timeSinceStartup);
		long remainingSeconds = displayEntry.m_entry.m_serverEntry.m_expireTime - BelletraComponents.Instance.LastNetServerTime - spentSeconds;
		TimeSpan remainTimeSpan = TimeSpan.FromSeconds(remainingSeconds);
		
		if (0 < remainTimeSpan.Days)
		{
			string daysMessageFormat = LanguageStrings.First.GetString("STATS_TIME_DAYS_HOURS");
			displayEntry.m_listItemProps.ScoreLabel.text = 
				string.Format(daysMessageFormat, remainTimeSpan.Days, remainTimeSpan.Hours);
		}
		else if (0 < remainTimeSpan.Hours)
		{
			string hoursMessageFormat = LanguageStrings.First.GetString("STATS_TIME_MINUTES_HOURS");
			displayEntry.m_listItemProps.ScoreLabel.text = 
				string.Format(hoursMessageFormat, remainTimeSpan.Hours, remainTimeSpan.Minutes);;
		}
		else if (0 < remainTimeSpan.Minutes)
		{
			string minutesMessageFormat = LanguageStrings.First.GetString("STATS_TIME_MINUTES");
			displayEntry.m_listItemProps.ScoreLabel.text = 
				string.Format(minutesMessageFormat, remainTimeSpan.Minutes);
		}
		else if (0 < remainTimeSpan.Seconds)
		{
			// Under a minute still displays as one minute through the minutes format.
			string allSecondsMessageFormat = LanguageStrings.First.GetString("STATS_TIME_MINUTES");
			displayEntry.m_listItemProps.ScoreLabel.text = 
				string.Format(allSecondsMessageFormat, 1);
		}
		else
		{
			// Once time runs out, the row reverts to the request button, and the friend's flags
			// and expiry are cleared.
			displayEntry.m_listItemProps.ScoreLabel.text = string.Empty;
			displayEntry.m_listItemProps.EnergySentIcon.SetActiveRecursively(false);
			displayEntry.m_listItemProps.RequestEnergyBtn.SetActiveRecursively(true);
			
			displayEntry.m_entry.m_serverEntry.m_stateFlags = ServerFriendEntry.FriendStateFlags.None;
			displayEntry.m_entry.m_serverEntry.m_expireTime = 0;
		}
	}

	private void BeginRequestGameFriendList()
	{
		m_isLoading = true;

		// Asks for NumListItem (31) entries starting at the next page offset.
		tempParam2[0] = m_requestStartOffset;
		tempParam2[1] = NumListItem;
		EventDispatch.GenerateEvent("ServerGetGameFriendsList", tempParam2);
	}

	private void ResetDragCamera()
	{
		m_draggableCamera.transform.localPosition = m_cameraInitPos;
		m_draggableCamera.watchReachEdge = false;
	}
	
	
	// **** OVERRIDE METHOD
	private void UpdateFriendList(List<ServerGameFriendEntry> serverEntries)
	{
		// Skips friends already held, matched by m_hspId, so existing entries keep their state and
		// timestamps; new ones are appended and stamped with the current realtime.
		for (int count = serverEntries.Count, index = 0; index < count; index++)
		{
			ServerGameFriendEntry serverEntry = serverEntries[index];
			GameFriendEntry existingEntry = m_serverEntries.Find((entry) => { return entry.m_serverEntry.m_hspId == serverEntry.m_hspId; });
			if (null != existingEntry) { continue; }

			GameFriendEntry newEntry = new GameFriendEntry();
			newEntry.m_serverEntry = serverEntry;
			newEntry.m_timeSinceStartup = Time.realtimeSinceStartup;
			m_serverEntries.Add(newEntry);
		}
	}
	
	private void Event_ServerGetGameFriendsList_Succeeded(List<ServerGameFriendEntry> serverEntries, int lastOffset)
	{
		m_isLoading = false;

		UpdateFriendList(serverEntries);

		// A non-negative lastOffset means the next page starts just after it; a negative one means
		// no more pages, which stops the more row from showing.
		if (0 <= lastOffset)
		{
			m_stillRead = true;
			m_requestStartOffset = lastOffset + 1; // SetNext
		}
		else
		{
			m_stillRead = false;
			m_requestStartOffset = -1;
		}

		// The window widens back to 30 rows from the unchanged start index before being redrawn.
		m_displayCount = NumDisplayListFriend;
		RelocationListItem();

		m_draggableCamera.Reset();
	}

	private void Event_ServerRequestEnergy_Succeeded(ServerPlayerState playerState, long expireTime)
	{
		// Applies to the last friend staged in Trigger_RequestEnergy; restamping the time makes
		// the countdown measure from the new server expiry.
		m_stagedEntry.m_serverEntry.m_stateFlags = ServerFriendEntry.FriendStateFlags.RequestedEnergy;
		m_stagedEntry.m_serverEntry.m_expireTime = expireTime;
		m_stagedEntry.m_timeSinceStartup = Time.realtimeSinceStartup;
	}

	private void Event_OnGuiTransition(bool started)
	{
		// Edge detection is off while a GUI transition runs and comes back on when it ends.
		if (started)
		{
			m_draggableCamera.watchReachEdge = false;
		}
		else
		{
			m_draggableCamera.watchReachEdge = true;
		}
	}
	
	
	
	// **** TRIGGER
	public void Trigger_RequestEnergy(GameObject gameObject)
	{
		DisplayGameFriendEntry displayEntry;
		// The parameter hides the component's own gameObject; it is the clicked row.
		if (FindEntryFromDisplayList(gameObject, out displayEntry))
		{
			m_stagedEntry = displayEntry.m_entry;
			
			string bodyText =  LanguageStrings.First.GetString("DIALOG_REQUEST_ENERGY");
			
			PopupMessage popup = PopupBase.Create<PopupMessage>(DialogStack.Type.MessagePopup);
			
			popup.SetAcceptCancelContent(bodyText);
			// OK shows the sent icon at once and raises ServerRequestEnergy with the friend's
			// m_hspId; the countdown starts only when the success event sets the expiry. Back and
			// close do nothing.
			popup.TriggerOkButton   = delegate() {
				displayEntry.m_listItemProps.RequestEnergyBtn.SetActiveRecursively(false);
				displayEntry.m_listItemProps.EnergySentIcon.SetActiveRecursively(true);
				
				tempParam1[0] = displayEntry.m_entry.m_serverEntry.m_hspId;
				EventDispatch.GenerateEvent("ServerRequestEnergy", tempParam1);
			};
			popup.TriggerBackButton = popup.TriggerCloseButton = delegate() {};
		}
	}
	
	/// <summary>The more row (LeaderboardMoreListItemProperties) raises this.</summary>
	private void Event_OnMoreLoadListItemAction()
	{
		Trigger_OnMoreLoadListItemAction();
	}

	public void Trigger_OnMoreLoadListItemAction()
	{
		// Ignored while a page request is pending, so the same page is not requested twice.
		if (m_isLoading) { return; }

		// The more row swaps its label for a throbber until the next RelocationListItem redraws
		// the rows.
		DisplayGameFriendEntry processDisplayEntry = m_displayEntries[m_displayMoreIndex];
		LeaderboardListItemProperties processListItem = processDisplayEntry.m_listItemProps;
		processListItem.MoreLabel.enabled = false;
		processListItem.ThrobberObj.SetActive(true);
		BeginRequestGameFriendList();
	}

	private void Trigger_ReachListEdge(UIDraggableCamera.emReachType reachType)
	{
		int listCount = m_serverEntries.Count;
		int moreCount = (0 <= m_displayMoreIndex) ? 1 : 0;
		
		int listIndex = 0;
		int newDisplayCount = 0;
		
		if (reachType == UIDraggableCamera.emReachType.Top)
		{
			// Moves up by 25 with a window of 30; for example, at start 10 the index becomes -15,
			// so the window becomes rows 0 to 14 (count 30 - 15).
			listIndex = m_displayStartIndex - (NumDisplayListFriend - NumDisplayFriend);
			newDisplayCount = m_displayStartIndex - listIndex + NumDisplayFriend;
			if (0 > listIndex)
			{
				newDisplayCount = NumDisplayListFriend + listIndex; // SetCount
				listIndex = 0;
			}
		}
		else if (reachType == UIDraggableCamera.emReachType.Bottom)
		{
			// Moves down by 25, plus 1 if a more row was showing. For example, with 28 entries,
			// start 0 and no more row: index 25 leaves only 3 entries, so it moves back 2 to 23
			// with a count of 5.
			listIndex = (m_displayStartIndex + NumDisplayListFriend) - NumDisplayFriend + moreCount;
			newDisplayCount = listIndex - m_displayStartIndex + NumDisplayFriend;
			if (NumDisplayFriend > listCount - listIndex)
			{
				listIndex -= (NumDisplayFriend - (listCount - listIndex));
				newDisplayCount = NumDisplayFriend;
			}
		}
		
		// The window moves only when the start changes and stays inside the list; loopY records
		// whether it moved.
		if (m_displayStartIndex != listIndex &&
			0 <= listIndex && listCount > listIndex)
		{
			m_displayStartIndex = listIndex;
			m_displayCount = newDisplayCount;
			
			RelocationListItem();
			
			m_draggableCamera.loopY = true;
		}
		else
		{
			m_draggableCamera.loopY = false;
		}
	}
}
