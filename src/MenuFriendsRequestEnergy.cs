/*
 * Builds a scrolling list of social-platform friends who are not playing this game, one row per
 * friend cloned from a template, and lets the player ask one of them for energy. Start registers
 * for the row-click event, finds the grid and panel, upgrades a guest login, then builds the rows;
 * later activations rebuild them in OnEnable, and OnDisable destroys them. A click hides the row's
 * button, stores the row in m_stagedEntry and opens a confirm popup. OK hides the row, raises
 * ServerSendMessage with a RequestEnergy message and sends a platform message to the friend;
 * cancel shows the button again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Belletra;


public class MenuFriendsRequestEnergy : MonoBehaviour
{
	[SerializeField]
	private UIDragPanelContents m_entryTemplate;
	
	[SerializeField]
	private Texture2D m_defaultAvatar;
	
	private UIDraggablePanel m_draggablePanel;
	private UIGrid m_displayGrid;

	/// <summary>
	/// Pairs a friend profile with the row built for it; being a struct, m_stagedEntry is a
	/// separate copy that holds the same references.
	/// </summary>
	private struct FriendEntry
	{
		public SocialPlatform.SPProfile m_profile;
		public GameObject m_item;
	};
	
	private List<FriendEntry> m_entries;
	/// <summary>
	/// Written on each row click and read by the popup's OK and cancel callbacks, so only the most
	/// recently clicked row is acted on.
	/// </summary>
	private FriendEntry m_stagedEntry;
	
	/// <summary>
	/// Lets OnEnable skip building until Start has found the grid and panel; Start does the first
	/// build itself.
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

		CreateRequestEntries();
	}
	
	void OnEnable()
	{
		if (m_initalised)
		{
			CreateRequestEntries();
		}
	}

	void OnDisable()
	{
		// Rows are destroyed rather than hidden, so every later enable rebuilds from the current
		// friend list.
		foreach (FriendEntry entry in m_entries)
		{
			NGUITools.Destroy(entry.m_item);
		}
		m_entries.Clear();
	}
	
    void CreateRequestEntries()
	{
		m_entries = new List<FriendEntry>();	// Spawn in new entries.
	
		m_draggablePanel.ResetPosition();
	
		int displayIndex = 0;
		
		foreach (SocialPlatform.SPProfile profile in SocialPlatform.Friends)
		{
			if (!profile.m_isPlayingThisGame)
			{
				// Counts only friends who get a row, starting at 1, and pads to three digits (for
				// example "001 item") so the sorted grid keeps friend-list order.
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
		// Sorting, then Reposition, lays the new rows out; the second ResetPosition scrolls back
		// to the start now that the content size has changed.
		m_displayGrid.sorted = true;
		m_displayGrid.Reposition();
		m_draggablePanel.ResetPosition();
	}

	// Set Texture and Name For Entry
	void SetEntryContent(GameObject entry, SocialPlatform.SPProfile profile)
	{
		GameObject pictureObject = Utils.FindTagInChildren(entry, "ListItem_Avatar");
		GameObject nameObject = Utils.FindTagInChildren(entry, "ListItem_Label");
		
		string name = "Unkown";
		// A null profile shows the "Unkown" name and the default avatar.
		if (profile != null)
		{
			name = profile.m_displayName;
		}

		UILabel nameLabel = nameObject.GetComponent<UILabel>();
		nameLabel.text = name;
		
		// A row with no avatar child only gets its name; otherwise the friend's thumbnail is used
		// when present, else m_defaultAvatar.
		if (pictureObject != null)
		{
			Texture2D pictureResource = m_defaultAvatar;
			
			if (profile != null && profile.m_textureThumbnailPicture != null)
			{
				pictureResource = profile.m_textureThumbnailPicture;
			}
			
			UITexture pictureTexture = pictureObject.GetComponent<UITexture>();
			pictureTexture.mainTexture = pictureResource;						
		}
	}
	

	void Update()
	{
	}
	
				
	/// <summary>
	/// Matches by object identity; on a miss it returns false and a default entry whose references
	/// are null.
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

		// If the clicked object is not one of this list's rows, no popup opens and the button
		// stays hidden.
		if (FindEntry(itemGameObject, out entry))
		{
			m_stagedEntry = entry;
			
			string bodyText = LanguageStrings.First.GetString("DIALOG_FRIEND_MESSAGE_CONFIRM_REQUEST_BODY");
			
			PopupMessage popup = PopupBase.Create<PopupMessage>(DialogStack.Type.MessagePopup);

			popup.SetAcceptCancelContent(bodyText);

			popup.TriggerOkButton = Event_FriendsMessageConfirmRequestEnergyOK;
			popup.TriggerBackButton = popup.TriggerCloseButton = Event_FriendsMessageConfirmRequestEnergyCancel;			
		}		
	}
	
	/// <summary>
	/// Hides, rather than destroys, every row whose profile id matches, so those rows stay in
	/// m_entries until OnDisable.
	/// </summary>
	void RemoveEntry(SocialPlatform.SPProfile prof)
	{
		foreach (FriendEntry entry in m_entries)
		{
			if (entry.m_profile.m_id == prof.m_id)
			{
				entry.m_item.SetActiveRecursively(false);
			}
		}
		
		m_displayGrid.Reposition();
		m_draggablePanel.ResetPosition();
	}
	
	void Event_FriendsMessageConfirmRequestEnergyOK()
	{
		RemoveEntry(m_stagedEntry.m_profile);

        // Request Energy.
        EventDispatch.GenerateEvent("ServerSendMessage", 
			m_stagedEntry.m_profile.m_id, 
			ServerMessageEntry.MessageType.RequestEnergy, 
			false,
			SettingParam.Instance.talkFlag);

        string message = LanguageStrings.First.GetString("LINE_MESSAGE_REQUEST_ENERGY");
        string caption = LanguageStrings.First.GetString("LINE_MESSAGE_REQUEST_ENERGY_SUB");
		// Besides the server message, sends the localized text and caption through the profile's
		// own SendMessage.
		m_stagedEntry.m_profile.SendMessage(message, caption);
	}	
	
	void Event_FriendsMessageConfirmRequestEnergyCancel()
	{
		// Reactivate.
		GameObject button = Utils.FindTagInChildren(m_stagedEntry.m_item, "ListItem_Button");
		if (button) 
		{
			button.SetActiveRecursively(true);
		}	
	}		
}
