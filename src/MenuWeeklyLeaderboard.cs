using System;
using System.Collections.Generic;
using UnityEngine;

public class MenuWeeklyLeaderboard : MonoBehaviour
{
	// -------------------------------------------------------------------------
	// Types
	// -------------------------------------------------------------------------
	private struct RankItem
	{
		public string 	m_id;
		public long		m_score;
		public int		m_rank;
	}

	private struct RankItemEntry
	{
		public RankItem			m_rankItem;
		public GameObject		m_gameObject;
	}
	
	// -------------------------------------------------------------------------
	// Fields
	// -------------------------------------------------------------------------
	[SerializeField] private	int							m_maxListLength			= 10;
	[SerializeField] private	int							m_minFriendsForReward	= 8;
	[SerializeField] private	int							m_rewardRSRCount		= 3;
	[SerializeField] private	UIDragPanelContents			m_entryTemplate;
	[SerializeField] private	Texture2D					m_defaultAvatar;
	[SerializeField] private	UILabel						m_moreFriendsNeededLabel;
	[SerializeField] private	ParticleSystem				m_playerFirstParticle;
	[SerializeField] private	AudioClip					m_playerFirstAudio;

	private						UIDraggablePanel 			m_draggablePanel;
	private						UIGrid 						m_displayGrid;

	private						List<RankItem> 				m_rankItems;
	private						List<RankItemEntry> 		m_entries;

	/// <summary>
	/// Static copy of the serialized length so the static Refresh can use it. It stays 0 until a
	/// Start has run.
	/// </summary>
	private						static int					s_maxListLength			= 0;
	

	// 前回、画面を開いた時間。MinValueは未取得。
	private static readonly		string LastCacheViewedPropertyName =  "WeeklyLeaderboardLastCacheViewed" ;
	private static DateTime		s_lastCacheViewed						= DateTime.MinValue;
	
	// -------------------------------------------------------------------------
	// Static Methods
	// -------------------------------------------------------------------------
	public static void	Refresh()
	{
		EventDispatch.GenerateEvent("ServerGetLeaderboardEntries", 0, s_maxListLength, 0, s_maxListLength, false);
	}

	public static DateTime LastCacheViewed
	{
		get {return s_lastCacheViewed;}
	}
	
	// -------------------------------------------------------------------------
	// MonoBehaviour Methods
	// -------------------------------------------------------------------------
	private void Start ()
	{
		s_maxListLength = m_maxListLength;

		// register for interest
		EventDispatch.RegisterInterest("OnGameDataLoaded", this);
		EventDispatch.RegisterInterest("OnGameDataSaveRequest", this);
		EventDispatch.RegisterInterest("ServerGetLeaderboardEntries_Succeeded", this);
		EventDispatch.RegisterInterest("ServerGetLeaderboardEntries_Failed", this);
	}

	private void OnEnable()
	{
		// Each opening records the player state's next weekly leaderboard time, which is saved on
		// OnGameDataSaveRequest.
		s_lastCacheViewed = ServerInterface.PlayerState.m_nextWeeklyLeaderboard;

		EventDispatch.RegisterInterest("OnListTransitionFinished", this);
		EventDispatch.RegisterInterest("OnDialogHidden", this);
	}

	private void OnDisable()
	{
		EventDispatch.UnregisterInterest("OnListTransitionFinished", this);
		EventDispatch.UnregisterInterest("OnDialogHidden", this);
	}
	// -------------------------------------------------------------------------
	// Methods
	// -------------------------------------------------------------------------
	private void AddEntry(string id, long score, int rank)
	{
		RankItem entry;
		entry.m_id = id;
		entry.m_score = score;
		entry.m_rank = rank;
		m_rankItems.Add(entry);
	}
	// -------------------------------------------------------------------------
	private void GenerateRankItems()
	{
		m_rankItems = new List<RankItem>();

		// Copy friends and add ourselves
		List<ServerLeaderboardEntry> combinedFriends = new List<ServerLeaderboardEntry>();
		foreach (ServerLeaderboardEntry aFriend in ServerInterface.LeaderboardEntries)
		{
			// The player's server entry is dropped and rebuilt from the player state below, so the
			// player appears exactly once.
			if (aFriend.m_hspId != ServerInterface.LoginState.m_lineId)
			{
				combinedFriends.Add(aFriend);
			}
		}

		// Player entry
		ServerLeaderboardEntry playerEntry	= new ServerLeaderboardEntry();
		playerEntry.m_hspId				= ServerInterface.LoginState.m_lineId;
		// The sort uses this cast value. The row itself gets the uncast long high score through
		// AddEntry.
		playerEntry.m_score				= (int)ServerInterface.PlayerState.m_totalHighScore; // server implemented as 'int'!?
		playerEntry.m_userData			= 0;
		combinedFriends.Add(playerEntry);

		// sorting
		combinedFriends.Sort((ServerLeaderboardEntry item1, ServerLeaderboardEntry item2) => {return item2.m_score.CompareTo(item1.m_score);});
		
		// Copy the sorted list and try to match friends.  Make sure we include the player
		bool foundPlayer = false;
		int rank = 0;
		int counter = 0;
		foreach (ServerLeaderboardEntry entry in combinedFriends)
		{
			// match up friends
			if (SocialPlatform.FindFriendByID(entry.m_hspId) != null) // this will also match the current player id
			{
				// Only entries matched to a friend are counted, so non-friends leave no rank gaps.
				rank++;
				if (entry.m_hspId == ServerInterface.LoginState.m_lineId)
				{
					// player rank is unranked
					if (rank > m_maxListLength)
					{
						// Past the list length the player is kept as an extra row with rank -1,
						// shown without a number. With length 10 and 14th place, this makes 11
						// rows.
						rank = -1;
					}
					AddEntry(ServerInterface.LoginState.m_lineId, ServerInterface.PlayerState.m_totalHighScore, rank);
					counter++;
					foundPlayer = true;
				}
				else
				{
					// fill up list, need to avoid voerfilling since we need to count the unranked player
					if (counter < m_maxListLength)
					{
						AddEntry(entry.m_hspId, entry.m_score, rank);
						counter++;
					}
					else if (foundPlayer)
					{
						// counter includes the player, so friends fill only the remaining slots.
						// Once full, the loop stops only after the player has been added.
						break;
					}
				}
			}
		}
		
		// if not enough friends show the explaination
		m_moreFriendsNeededLabel.gameObject.active = (m_rankItems.Count - 1) < m_minFriendsForReward;
	}
	// -------------------------------------------------------------------------
	private void CreateListEntries()
	{
		// A rebuild after a refresh replaces the rows made before
		if (m_entries != null)
		{
			foreach (RankItemEntry oldEntry in m_entries)
			{
				NGUITools.Destroy(oldEntry.m_gameObject);
			}
		}
		m_entries = new List<RankItemEntry>();

		// Reset the panel so new content is placed at top
		m_draggablePanel.ResetPosition();

		foreach (RankItem entry in m_rankItems)
		{
			// instantiate entry
			GameObject entryInstance = NGUITools.AddChild(gameObject, m_entryTemplate.gameObject);
			// The name is only a label, and the unranked player becomes "Item -001".
			entryInstance.name = string.Format("{0} {1:D3}", "Item", entry.m_rank);

			// Set the list item entry dynamic content
			SetEntryContent(entryInstance, entry);

			// store the entry
			RankItemEntry newEntry	= new RankItemEntry();
			newEntry.m_gameObject	= entryInstance;
			newEntry.m_rankItem		= entry;
			m_entries.Add(newEntry);
		}
		
		// Reorganise the grid that holds our list items to compensate for new children
		m_displayGrid.sorted = false;	
		// Unsorted, so rows keep m_rankItems order and an unranked player stays last.
		m_displayGrid.Reposition();

		// Reset the panel position to the top position
		m_draggablePanel.ResetPosition();

		EventDispatch.GenerateEvent("OnPanelResetPosition");
	}
	// -------------------------------------------------------------------------
	private void SetEntryContent(GameObject entry, RankItem item)
	{
		// Find the required components on the list item game object
		LeaderboardListItemProperties properties = entry.GetComponent<LeaderboardListItemProperties>();
	
		// Fill the text and mesh
		properties.RankLabel.text		= (item.m_rank != -1) ? item.m_rank.ToString() : String.Empty;
		// "#,#" renders a score of 0 as an empty string. In an English culture 1234567 becomes
		// "1,234,567".
		properties.ScoreLabel.text		= item.m_score.ToString("#,#");

		properties.SendEnergyBtn.SetActiveRecursively(false);
		properties.EnergySentIcon.SetActiveRecursively(false);
		properties.RequestEnergyBtn.SetActiveRecursively(false);

		Texture2D avatarTexture = m_defaultAvatar;

		// find the social profile for the leaderboard entry using the HSP id field
		SocialPlatform.SPProfile profile = SocialPlatform.FindFriendByID(item.m_id);

		// also ensure we have access to server data - the leaderboard may contain old data and we are
		// recreating the list and this menu possibly before the leaderboard is able to refresh
		ServerFriendEntry serverEntry = ServerInterface.FindFriendByID(item.m_id);

		// Social network member ?
		if ((profile != null) && (serverEntry != null))
		{
			// Without both a friend profile and server data, the template's name text stays.
			properties.NameLabel.text    		= profile.m_displayName;
			// If they have set an avatar icon then use it
			if (profile.m_textureThumbnailPicture != null)
			{
				avatarTexture	= profile.m_textureThumbnailPicture;
			}
		}

		// Set widget content
		properties.AvatarTexture.mainTexture = avatarTexture;

		// Update the visual state of the leaderboard entry
		if (item.m_id == ServerInterface.LoginState.m_lineId)
		{
			if (item.m_rank == -1)
			{
				properties.SetPanelType(LeaderboardListItemProperties.PanelType.PlayerUnranked);
			}
			else if (item.m_rank == 1)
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
			properties.SetPanelType(LeaderboardListItemProperties.PanelType.Default);
		}
	}
	// -------------------------------------------------------------------------
	private void Update()
	{
		// A null list marks the data as stale, and the next frame rebuilds it. Leaderboard success
		// sets it to null.
		if (m_rankItems == null)
		{
			m_displayGrid		= Utils.FindBehaviourInTree<UIGrid>(this, m_displayGrid);
			m_draggablePanel	= Utils.FindBehaviourInTree<UIDraggablePanel>(this, m_draggablePanel);
			
			GenerateRankItems();
			CreateListEntries();
		}
	}

	// -------------------------------------------------------------------------
	// Event Responses
	// -------------------------------------------------------------------------
	void Event_OnGameDataSaveRequest()
	{
		PropertyStore.Store<long>( LastCacheViewedPropertyName, s_lastCacheViewed.Ticks );
	}

	void Event_OnGameDataLoaded( ActiveProperties activeProperties )
	{
		if ( activeProperties.DoesPropertyExist( LastCacheViewedPropertyName ) )
		{
			// Stored as ticks, so the time round-trips exactly. With no saved value it stays
			// MinValue.
			s_lastCacheViewed = new DateTime( activeProperties.GetLong( LastCacheViewedPropertyName ) );
		}
	}
	// -------------------------------------------------------------------------
	private void Event_ServerGetLeaderboardEntries_Succeeded(ServerLeaderboardEntry myEntry, List<ServerLeaderboardEntry> entryList, List<ServerGameFriendEntry> friendList, int lastOffset, int friendLastOffset)
	{
		m_rankItems = null;
	}

	// -------------------------------------------------------------------------
	private void Event_ServerGetLeaderboardEntries_Failed(ServerInterface.StatusCode statusCode)
	{
	}
	// -------------------------------------------------------------------------
	private void Event_OnListTransitionFinished()
	{
		if (m_rankItems.Count > m_minFriendsForReward)
		{
			// a player first though is handled when the dialog is hidden so that it doesn't play
			// over the top of the dialog
			if (m_rankItems[0].m_id == ServerInterface.LoginState.m_lineId)
			{
			}
		}
	}

	// -------------------------------------------------------------------------
	private void Event_OnDialogHidden()
	{
		// Plays only when there are more than m_minFriendsForReward rows and the player holds the
		// first one.
		if (m_rankItems.Count > m_minFriendsForReward)
		{
			if (m_rankItems[0].m_id == ServerInterface.LoginState.m_lineId)
			{
				if (m_playerFirstAudio != null)
				{
					Audio.PlayClip(m_playerFirstAudio, false);
				}
				if (m_playerFirstParticle != null)
				{
					m_playerFirstParticle.gameObject.SetActiveRecursively(true);
					// Moves the effect onto the first row, which here is the player's.
					m_playerFirstParticle.gameObject.transform.position = m_entries[0].m_gameObject.transform.position;
					ParticlePlayer.Play(m_playerFirstParticle);
				}
			}
		}
	}
}
