using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists social platform friends so the player can send one of them a score or rank message.
/// s_shareType selects which message.
/// </summary>
public class MenuShareWithFriends : MonoBehaviour
{
	// -------------------------------------------------------------------------
	// Types
	// -------------------------------------------------------------------------
	public	enum		ShareType
	{
		NewScore,
		NewRank
	}

	// -------------------------------------------------------------------------
	// Structs
	// -------------------------------------------------------------------------
	private struct FriendEntry
	{
		public SocialPlatform.SPProfile	m_profile;
		public GameObject				m_item;
	};
	
	// -------------------------------------------------------------------------
	// Fields
	// -------------------------------------------------------------------------
	[SerializeField] private	UIDragPanelContents			m_entryTemplate;
	[SerializeField] private	Texture2D					m_defaultAvatar;

	private						UIDraggablePanel 			m_draggablePanel;
	private						UIGrid 						m_displayGrid;
			/// <summary>
			/// Set before the menu opens and read when a friend is chosen.
			/// </summary>
			static public		ShareType					s_shareType		= ShareType.NewScore;
			/// <summary>
			/// Used only in the rank message, when the chosen friend was not just passed in this
			/// run.
			/// </summary>
			static public		String						s_overtakenFriendName;

			private				List<FriendEntry> 			m_entries;
			private				FriendEntry 				m_stagedEntry;
			private				bool						m_initalised;

	// -------------------------------------------------------------------------
	// MonoBehaviour Methods
	// -------------------------------------------------------------------------
	private void Start ()
	{
		// register for interest
		EventDispatch.RegisterInterest("OnFriendInviteListItemAction", this);

		// find what we need for the menus
		m_displayGrid		= Utils.FindBehaviourInTree<UIGrid>(this, m_displayGrid);
		m_draggablePanel	= Utils.FindBehaviourInTree<UIDraggablePanel>(this, m_draggablePanel);

		// If we are guest user then upgrade to facebook platform so we will
		// (hopefully) have access to user's friends list
		if (SocialPlatform.IsGuest)
		{
			// The list below is built from whatever SocialPlatform.Friends holds at this point.
			SocialPlatform.LoginUpgradeGuest(false);
		}
		
		// Unity calls OnEnable before Start, so the first enable skips the build and Start does it
		// here.
		m_initalised = true;
		CreateMessageEntries();
	}

	private void OnEnable()
	{
		if (m_initalised)
		{
			CreateMessageEntries();
		}
	}

	private void OnDisable()
	{
		// Clean up the dynamically created entries
		foreach (FriendEntry entry in m_entries)
		{
			NGUITools.Destroy(entry.m_item);
		}
		m_entries.Clear();
	}
	// -------------------------------------------------------------------------
	// Methods
	// -------------------------------------------------------------------------
	private void CreateMessageEntries()
	{
		// Starts a fresh list each time; OnDisable has already destroyed the previous items.
		m_entries = new List<FriendEntry>();
		
		// Reset the panel so new content is placed at top
		m_draggablePanel.ResetPosition();
		
		int index = 0;
		
		// Build the list from the social platform friends
		foreach (SocialPlatform.SPProfile aFriend in SocialPlatform.Friends)
		{
			// instantiate entry
			index++;
			GameObject entryInstance = NGUITools.AddChild(gameObject, m_entryTemplate.gameObject);
			// Zero-padded to three digits so the grid's name sort keeps platform order. Index 7
			// gives "007 item".
			entryInstance.name = string.Format("{0} {1}", index.ToString("D3"), "item");

			// Set the list item entry dynamic content
			SetEntryContent(entryInstance, aFriend);

			// store the entry
			FriendEntry newEntry	= new FriendEntry();
			newEntry.m_item			= entryInstance;
			newEntry.m_profile		= aFriend;
			m_entries.Add(newEntry);
				
			// Delete the "Invite" button, we can get the whole list item to send us "action" event
			// instead of the specific button being pressed.
			GameObject button = Utils.FindTagInChildren(newEntry.m_item, "ListItem_Invite");
			Destroy(button); 
		}

		// Reorganise the grid that holds our list items to compensate for new children
		m_displayGrid.sorted = true;	//force an early sorting
		m_displayGrid.Reposition();

		// Reset the panel position to the top position
		m_draggablePanel.ResetPosition();

		EventDispatch.GenerateEvent("OnPanelResetPosition");
	}
	// -------------------------------------------------------------------------
	private void SetEntryContent(GameObject entry, SocialPlatform.SPProfile profile)
	{
		// Find the labels on the list item game object
		GameObject avatarObject = Utils.FindTagInChildren(entry, "ListItem_Avatar");
		GameObject nameObject = Utils.FindTagInChildren(entry, "ListItem_Label");

		// Fill the text of the labels with something 			
		string displayName = "Unknown";
		
		// A null profile shows "Unknown" and the default avatar.
		if (profile != null)
		{
			displayName = profile.m_displayName;			

		}		

		UILabel nameLabel = nameObject.GetComponent<UILabel>();
		nameLabel.text = displayName;

		// An item without an avatar tag keeps its template texture.
		if (avatarObject != null)
		{
			Texture2D avatarTexture = m_defaultAvatar;

			if (profile != null && profile.m_textureThumbnailPicture != null)
			{
				avatarTexture = profile.m_textureThumbnailPicture;
			}
			UITexture avatar = avatarObject.GetComponent<UITexture>();
			avatar.mainTexture = avatarTexture;
		}
	}
	// -------------------------------------------------------------------------
	private void Update()
	{
	}
	// -------------------------------------------------------------------------
	private bool FindEntry(GameObject item, out FriendEntry retEntry)
	{
		foreach (FriendEntry entry in m_entries)
		{
			if (entry.m_item == item)
			{
				retEntry = entry;
				return true;
			}
		}

		// On a miss the out value is a default entry with null fields, so callers must check the
		// return value.
		retEntry = new FriendEntry();
		return false;
	}
	// -------------------------------------------------------------------------
	// Event Responses
	// -------------------------------------------------------------------------	
	private void Event_OnFriendInviteListItemAction(GameObject itemGameObject)
	{
		GameObject button = Utils.FindTagInChildren(itemGameObject, "ListItem_Button");	
		if (button)
		{
			// Hidden while the dialog is open. Both cancel handlers show it again, and OK leaves
			// it hidden.
			button.SetActiveRecursively(false);
		}
		
		// Find item details
		FriendEntry entry = new FriendEntry();
		if (FindEntry(itemGameObject, out entry))
		{
			// Kept because the popup callbacks take no arguments and need to know which friend to
			// message.
			m_stagedEntry = entry;	
						
			PopupMessage popup = PopupBase.Create<PopupMessage>( DialogStack.Type.MessagePopup );
	
			if (s_shareType == ShareType.NewScore)
			{
				// Get the text content for the dialogue
				// This event is brought up when the share score event is triggered, this is when the user has accepted to post a new high score.	
				string msgText = LanguageStrings.First.GetString("DIALOG_FRIEND_MESSAGE_CONFIRM_SHARE_SCORE_BODY");
				
				// Create the popup dialogue, this one with an ok and cancel button
				popup.SetAcceptCancelContent(msgText);
				popup.TriggerOkButton			= this.Event_FriendMessageConfirmShareNewScoreOK;
				popup.TriggerCloseButton		= this.Event_FriendMessageConfirmShareNewScoreCancel;
				popup.TriggerBackButton			= this.Event_FriendMessageConfirmShareNewScoreCancel;
			}
			else	// New rank
			{
				// Get the text content for the dialogue
				// This event is brought up when the share rank event is triggered, this is when the user "passes" a friend on the high score leaderboard.	
				string msgText = LanguageStrings.First.GetString("DIALOG_FRIEND_MESSAGE_CONFIRM_SHARE_RANK_BODY");
				
				// Create the popup dialogue, this one with an ok and cancel button
				popup.SetAcceptCancelContent(msgText);
				popup.TriggerOkButton			= this.Event_FriendMessageConfirmShareNewRankOK;
				popup.TriggerCloseButton		= this.Event_FriendMessageConfirmShareNewRankCancel;
				popup.TriggerBackButton			= this.Event_FriendMessageConfirmShareNewRankCancel;
			}
		
		}	
	}
	// -------------------------------------------------------------------------
	private void RemoveFriendFromMenu(SocialPlatform.SPProfile prof)
	{
		// find the entry for this profile and deactivate its gameobject to remove it from the
		// menu
		foreach (FriendEntry entry in m_entries)
		{
			// Every entry with this id is deactivated, not destroyed, and stays in m_entries.
			if (entry.m_profile.m_id == prof.m_id)
			{
				entry.m_item.SetActiveRecursively(false);
			}
		}

		m_displayGrid.Reposition();

		m_draggablePanel.ResetPosition();
	}
	// -------------------------------------------------------------------------
	private void Event_FriendMessageConfirmShareNewScoreOK()
	{
		string msgText = LanguageStrings.First.GetString("LINE_MESSAGE_SHARE_SCORE");
		// Format message text
		msgText = string.Format(msgText, LanguageUtils.FormatNumber(ScoreTracker.CurrentScoreView));
		
		string subText = LanguageStrings.First.GetString("LINE_MESSAGE_SHARE_SCORE_SUB");	
		
		m_stagedEntry.m_profile.SendMessage(msgText, subText);
	}
	// -------------------------------------------------------------------------
	private void Event_FriendMessageConfirmShareNewRankOK()
	{
		string msgText;
		
		ServerLeaderboardEntry leaderEntry = ServerInterface.LeaderboardEntries.Find(
				(ServerLeaderboardEntry entry) => {return entry.m_hspId == m_stagedEntry.m_profile.m_id;}
				);

		// The friend's score is in [previous high, current), so the player passed them this run.
		// Example: previous 1,000, current 1,500, friend 1,200 gives the "beat you" text.
		if (leaderEntry != null && //they have been cought up
		    leaderEntry.m_score < ScoreTracker.CurrentScoreView && 
		    leaderEntry.m_score >= ScoreTracker.PreviousHighScore )
		{
			msgText = LanguageStrings.First.GetString("LINE_MESSAGE_SHARE_RANK_BEAT_YOU");

			// Format message text
			msgText = string.Format(msgText, LanguageUtils.FormatNumber(ScoreTracker.CurrentScoreView));
		}
		else
		{
			msgText = LanguageStrings.First.GetString("LINE_MESSAGE_SHARE_RANK");

			// Format message text
			msgText = string.Format(msgText, s_overtakenFriendName, LanguageUtils.FormatNumber(ScoreTracker.CurrentScoreView));
		}

		string subText = LanguageStrings.First.GetString("LINE_MESSAGE_SHARE_RANK_SUB");	
		
		m_stagedEntry.m_profile.SendMessage(msgText, subText);
	}
	// -------------------------------------------------------------------------
	private void Event_FriendMessageConfirmShareNewScoreCancel()
	{
		GameObject button = Utils.FindTagInChildren(m_stagedEntry.m_item, "ListItem_Button");	
		if (button)
		{
			button.SetActiveRecursively(true);
		}

	}// -------------------------------------------------------------------------
	private void Event_FriendMessageConfirmShareNewRankCancel()
	{
		GameObject button = Utils.FindTagInChildren(m_stagedEntry.m_item, "ListItem_Button");	
		if (button)
		{
			button.SetActiveRecursively(true);
		}
	}
}
