/*
 * Builds a scrolling list of friends from the server friends list whose state is not Invited, one
 * row per friend cloned from a template, and lets the player send each one an invite. Start
 * registers for the row-click event, finds the grid and panel, upgrades a guest login and builds
 * the rows; OnEnable rebuilds them later, OnDisable destroys them, and each build raises
 * OnPanelResetPosition. A click hides the row's button, stores the row in m_stagedEntry and opens
 * a confirm popup. OK destroys the row, marks the friend Invited in the server list so rebuilds
 * leave it out, and raises ServerSendInvite with the friend's m_hspId; cancel shows the button
 * again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



public class MenuInviteFriends : MonoBehaviour
{
	[SerializeField]
	private UIDragPanelContents m_entryTemplate;
	
	[SerializeField]
	private Texture2D m_defaultAvatar;
	
	private UIDraggablePanel m_draggablePanel;
	private UIGrid m_displayGrid;


	/// <summary>
	/// Pairs a server friend with its row; as a struct, m_stagedEntry holds a separate copy with
	/// the same references.
	/// </summary>
	private struct FriendEntry
	{
		public ServerFriendEntry m_profile;
		public GameObject m_item;
	};
	
	private List<FriendEntry> m_entries;
	/// <summary>
	/// Written on each row click and read by the popup's OK and cancel callbacks.
	/// </summary>
	private FriendEntry m_stagedEntry;
	
	/// <summary>
	/// Lets OnEnable skip building until Start has found the grid and panel.
	/// </summary>
	private bool m_initalised;
	
	void Start()
	{
		EventDispatch.RegisterInterest("OnFriendInviteListItemAction", this);

		m_displayGrid = Utils.FindBehaviourInTree<UIGrid>(this, m_displayGrid);
		m_draggablePanel = Utils.FindBehaviourInTree<UIDraggablePanel>(this, m_draggablePanel);
		
		if (SocialPlatform.IsGuest)
		{
			SocialPlatform.LoginUpgradeGuest(false);
		}
		
		m_initalised = true;

		CreateMessageEntries();
	}
	
	void OnEnable()
	{
		if (m_initalised)
		{
			CreateMessageEntries();
		}
	}

	void OnDisable()
	{
		foreach (FriendEntry entry in m_entries)
		{
			NGUITools.Destroy(entry.m_item);
		}
		m_entries.Clear();
	}
	
    void CreateMessageEntries()
	{
		m_entries = new List<FriendEntry>();	// Spawn in new entries.
	
		m_draggablePanel.ResetPosition();
	
		int displayIndex = 0;
		
		foreach (ServerFriendEntry profile in ServerInterface.FriendsList)
		{
			if (profile.m_stateFlags != ServerFriendEntry.FriendStateFlags.Invited)
			{
				// Counts only listed friends, from 1, padded to names such as "001 item" so the
				// sorted grid keeps list order.
				displayIndex++;
				
				GameObject item = NGUITools.AddChild(gameObject, m_entryTemplate.gameObject);
				item.name = displayIndex.ToString("D3") + " " + "item";
				
				SetEntryContent(item, profile);
				
				FriendEntry entry = new FriendEntry();
				entry.m_item = item;
				entry.m_profile = profile;
				
				m_entries.Add(entry);
				
				// Get rid of ShareButton.
				GameObject shareButton = Utils.FindTagInChildren(entry.m_item, "ListItem_Share");
				Destroy(shareButton);
			}
		}
		
		m_displayGrid.sorted = true;
		m_displayGrid.Reposition();
		m_draggablePanel.ResetPosition();
		
		// Lets other listeners react once the panel has been reset after the rebuild.
		EventDispatch.GenerateEvent("OnPanelResetPosition");
	}

	// Set Texture and Name For Entry
	void SetEntryContent(GameObject entry, ServerFriendEntry profile)
	{
		GameObject pictureObject = Utils.FindTagInChildren(entry, "ListItem_Avatar");
		GameObject nameObject = Utils.FindTagInChildren(entry, "ListItem_Label");
		
		string name = "Unkown";
		if (profile != null)
		{
			name = profile.m_name;
		}

		UILabel nameLabel = nameObject.GetComponent<UILabel>();
		nameLabel.text = name;
		
		// Every row gets m_defaultAvatar; no friend picture is looked up here.
		if (pictureObject != null)
		{
			Texture2D pictureResource = m_defaultAvatar;
			
			UITexture pictureTexture = pictureObject.GetComponent<UITexture>();
			pictureTexture.mainTexture = pictureResource;						
		}
	}
	


	void Update()
	{
	}
	
				
	/// <summary>
	/// Matches by object identity; on a miss it returns false and a default entry with null
	/// references.
	/// </summary>
	bool FindEntry(GameObject item, out FriendEntry retEntry)
	{
		foreach (FriendEntry entry in m_entries)
		{
			if (entry.m_item == item)
			{
				retEntry = entry;
				return true;
			}
		}

		retEntry = new FriendEntry();
		return false;
	}

			
	// OnFriendInviteListItemAction:					Item Is Clicked (Note ChlidClickPassToParent.cs) for the command to go up.
	void Event_OnFriendInviteListItemAction(GameObject itemGameObject)
	{
		// Do the normal below but here.
		GameObject button = Utils.FindTagInChildren(itemGameObject, "ListItem_Button");
		if (button) 
		{
			button.SetActiveRecursively(false);
		}		
		
		// Check For profile and popup ask to Send a message.
		FriendEntry entry = new FriendEntry();

		if (FindEntry(itemGameObject, out entry))
		{
			m_stagedEntry = entry;
			
			string bodyText = LanguageStrings.First.GetString("DIALOG_LINE_INVITE_FRIEND_BODY");
			
			PopupMessage popup = PopupBase.Create<PopupMessage>(DialogStack.Type.MessagePopup);

			popup.SetAcceptCancelContent(bodyText);
			popup.TriggerOkButton = Event_FriendInviteConfimationOK;
			popup.TriggerBackButton = popup.TriggerCloseButton = Event_FriendInviteConfimationCancel;
		}		
	}
	
	/// <summary>
	/// Destroys every row whose friend m_hspId matches, but leaves those entries in m_entries until
	/// OnDisable clears the list.
	/// </summary>
	void RemoveMessage(ServerFriendEntry prof)
	{
		foreach (FriendEntry entry in m_entries)
		{
			if (entry.m_profile.m_hspId == prof.m_hspId)
			{
				Destroy(entry.m_item);
			}
		}
		
		m_displayGrid.Reposition();
		m_draggablePanel.ResetPosition();
	}
	
	void UpdateServerFriendsList(ServerFriendEntry prof)
	{
		// Changes the shared server friend record, so the next CreateMessageEntries skips this
		// friend.
		ServerFriendEntry entry = ServerInterface.FindFriendByID(prof.m_hspId);
		if (entry != null)
		{
			entry.m_stateFlags = ServerFriendEntry.FriendStateFlags.Invited; 
		}
	}
	
	void Event_FriendInviteConfimationOK()
	{
		RemoveMessage(m_stagedEntry.m_profile);
		UpdateServerFriendsList(m_stagedEntry.m_profile);

		// The row is removed and the friend marked Invited before the invite event is raised.
		EventDispatch.GenerateEvent("ServerSendInvite", m_stagedEntry.m_profile.m_hspId);
	}
	
	void Event_FriendInviteConfimationCancel()
	{
		// Reactivate.
		GameObject button = Utils.FindTagInChildren(m_stagedEntry.m_item, "ListItem_Button");
		if (button) 
		{
			button.SetActiveRecursively(true);
		}	
	}			
}
