using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Belletra;

/// <summary>
/// The client's side of the game server: the state that the server's replies fill, shared by every
/// screen, and one handler for each request event, which starts that request's Process coroutine on
/// this component. Screens raise the request events and listen for their _Succeeded/_Failed events.
/// </summary>
public class ServerInterface : MonoBehaviour
{
	/// <summary>
	/// A request's outcome, as the server's "statusCode" gives it; NotReachability is the client's own,
	/// for a request that got no reply.
	/// </summary>
	public enum StatusCode
	{
		NotReachability			= -1,
		Ok						= 0,
		OtherError				= 1,
		MissingParameter		= 2,
		NeededLogin				= 3,
		MultipleLogin			= 4,
		NoAccessTimeOut			= 5,
		Maintenance				= 6,
		RequestReset			= 7,
		WaitingReset			= 8,
		VersionForApplication	= 9,
		NotEnoughEnergy			= 10,
		NotEnoughRings			= 11,
		NotEnoughRedStarRings	= 12,
		ReceiveFailureMessage	= 13,
	}

	private static ServerPlayerState			s_playerState			= new ServerPlayerState();
	private static ServerLoginState				s_loginState			= new ServerLoginState();
	private static ServerSettingState			s_settingState			= new ServerSettingState();
	private static ServerTutorialState			s_tutorialState			= new ServerTutorialState();
	private static ServerCampaignState			s_campaignState			= new ServerCampaignState();
	private static List<ServerPresentState>		s_presentList			= new List<ServerPresentState>();
	private static ServerWheelOptions			s_wheelOptions			= new ServerWheelOptions();
	private static ServerChaoWheelOptions		s_chaoWheelOptions		= new ServerChaoWheelOptions();
	private static ServerChaoWheelOptions		s_chaoWheelOptionsRSR	= new ServerChaoWheelOptions();
	private static List<ServerChaoPowerUpState>	s_chaoPowerUpList		= new List<ServerChaoPowerUpState>();
	private static ServerEnergyBoostState		s_energyBoostState		= new ServerEnergyBoostState();
	private static ServerMileageState			s_mileageState			= new ServerMileageState();
	private static ServerSpecialSaleItem		s_specialSaleItem		= new ServerSpecialSaleItem();
	private static List<ServerItemState>		s_dailyMissionBonusList	= new List<ServerItemState>();
	private static List<ServerFriendEntry>		s_friendsList			= new List<ServerFriendEntry>();
	private static List<ServerGameFriendEntry>	s_gameFriendsList		= new List<ServerGameFriendEntry>();
	private static ServerLeaderboardEntry		s_myLeaderboardEntry			= new ServerLeaderboardEntry();
	private static ServerLeaderboardEntry		s_beforeMyLeaderboardEntry		= new ServerLeaderboardEntry();
	private static List<ServerLeaderboardEntry>	s_leaderboardEntries			= new List<ServerLeaderboardEntry>();
	private static List<ServerLeaderboardEntry>	s_beforeLeaderboardEntries		= new List<ServerLeaderboardEntry>();
	private static List<ServerGameFriendEntry>	s_leaderboardFriendEntries		= new List<ServerGameFriendEntry>();
	private static List<ServerGameFriendEntry>	s_beforeLeaderboardFriendEntries	= new List<ServerGameFriendEntry>();
	private static ServerNoticeInfo				s_noticeInfo			= new ServerNoticeInfo();
	private static ServerNoticeMessage			s_noticeMessage			= new ServerNoticeMessage();

	public static ServerPlayerState				PlayerState				{ get { return s_playerState; } }
	public static ServerLoginState				LoginState				{ get { return s_loginState; } }
	public static ServerSettingState			SettingState			{ get { return s_settingState; } }
	public static ServerTutorialState			TutorialState			{ get { return s_tutorialState; } }
	public static ServerCampaignState			CampaignState			{ get { return s_campaignState; } }
	public static List<ServerPresentState>		PresentList				{ get { return s_presentList; } }
	public static ServerWheelOptions			WheelOptions			{ get { return s_wheelOptions; } }
	public static ServerChaoWheelOptions		ChaoWheelOptions		{ get { return s_chaoWheelOptions; } }
	public static ServerChaoWheelOptions		ChaoWheelOptionsRSR		{ get { return s_chaoWheelOptionsRSR; } }
	public static List<ServerChaoPowerUpState>	ChaoPowerUpList			{ get { return s_chaoPowerUpList; } }
	public static ServerEnergyBoostState		EnergyBoostState		{ get { return s_energyBoostState; } }
	public static ServerMileageState			MileageState			{ get { return s_mileageState; } }
	public static ServerSpecialSaleItem			SpecialSaleItem			{ get { return s_specialSaleItem; } }
	public static List<ServerItemState>			DailyMissionBonusList	{ get { return s_dailyMissionBonusList; } }
	public static List<ServerFriendEntry>		FriendsList				{ get { return s_friendsList; } }
	public static List<ServerGameFriendEntry>	GameFriendsList			{ get { return s_gameFriendsList; } }
	// The ranking of this week, and of the week before.
	public static ServerLeaderboardEntry		MyLeaderboardEntry				{ get { return s_myLeaderboardEntry; } }
	public static ServerLeaderboardEntry		BeforeMyLeaderboardEntry		{ get { return s_beforeMyLeaderboardEntry; } }
	public static List<ServerLeaderboardEntry>	LeaderboardEntries				{ get { return s_leaderboardEntries; } }
	public static List<ServerLeaderboardEntry>	BeforeLeaderboardEntries		{ get { return s_beforeLeaderboardEntries; } }
	public static List<ServerGameFriendEntry>	LeaderboardFriendEntries		{ get { return s_leaderboardFriendEntries; } }
	public static List<ServerGameFriendEntry>	BeforeLeaderboardFriendEntries	{ get { return s_beforeLeaderboardFriendEntries; } }
	public static ServerNoticeInfo				NoticeInfo				{ get { return s_noticeInfo; } }
	public static ServerNoticeMessage			NoticeMessage			{ get { return s_noticeMessage; } }

	private const BindingFlags Handlers = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	/// <summary>
	/// Listens for every request event that a handler below is named after.
	/// </summary>
	private void Awake()
	{
		foreach ( MethodInfo method in GetType().GetMethods( Handlers ) )
		{
			if ( method.Name.StartsWith( "Event_" ) )
			{
				EventDispatch.RegisterInterest( method.Name.Substring( "Event_".Length ), this );
			}
		}
	}

	private void OnDestroy()
	{
		foreach ( MethodInfo method in GetType().GetMethods( Handlers ) )
		{
			if ( method.Name.StartsWith( "Event_" ) )
			{
				EventDispatch.UnregisterInterest( method.Name.Substring( "Event_".Length ), this );
			}
		}
	}

	private void Event_ServerLogin( string lineId, string altLineId, string lineAuthToken, string oldAltLineId )
	{
		StartCoroutine( ServerLogin.Process( lineId, altLineId, lineAuthToken, oldAltLineId ) );
	}

	private void Event_ServerReLogin( string lineId, string altLineId, string lineAuthToken )
	{
		StartCoroutine( ServerReLogin.Process( lineId, altLineId, lineAuthToken ) );
	}

	private void Event_ServerGetNoticeInfo()
	{
		StartCoroutine( ServerNoticeInfo.Process() );
	}

	private void Event_ServerGetVersionData()
	{
		StartCoroutine( ServerVersionData.Process() );
	}

	private void Event_ServerRetrievePlayerState()
	{
		StartCoroutine( ServerRetrievePlayerState.Process() );
	}

	private void Event_ServerSetTutorialComplete( int tutorialId )
	{
		StartCoroutine( ServerSetTutorialComplete.Process( tutorialId ) );
	}

	private void Event_ServerBeforeRankNotice()
	{
		StartCoroutine( ServerBeforeRankNotice.Process() );
	}

	private void Event_ServerSendReviewNotice()
	{
		StartCoroutine( ServerSendReviewNotice.Process() );
	}

	private void Event_ServerSelectCharacter( int characterId )
	{
		StartCoroutine( ServerSelectCharacter.Process( characterId ) );
	}

	private void Event_ServerUnlockCharacter( int characterId, int numTokens )
	{
		StartCoroutine( ServerUnlockCharacter.Process( characterId, numTokens ) );
	}

	private void Event_ServerUpgradeCharacter( int characterId, int abilityId, int abilityLevel )
	{
		StartCoroutine( ServerUpgradeCharacter.Process( characterId, abilityId, abilityLevel ) );
	}

	private void Event_ServerStartAct( List<int> modifiers, string rentalFriendId, int energyBoost, bool talkFlag )
	{
		StartCoroutine( ServerStartAct.Process( modifiers, rentalFriendId, energyBoost, talkFlag ) );
	}

	private void Event_ServerContinue( int continueCount )
	{
		StartCoroutine( ServerContinue.Process( continueCount ) );
	}

	private void Event_ServerPostGameResults( INTzlQbhnv results )
	{
		StartCoroutine( ServerPostGameResults.Process( results ) );
	}

	private void Event_ServerGetMileageData()
	{
		StartCoroutine( ServerGetMileageData.Process() );
	}

	private void Event_ServerGetDailyMissionData()
	{
		StartCoroutine( ServerGetDailyMissionData.Process() );
	}

	private void Event_ServerGetRingItemList()
	{
		StartCoroutine( ServerGetRingItemList.Process() );
	}

	private void Event_ServerGetEnergyBoostList()
	{
		StartCoroutine( ServerGetEnergyBoostList.Process() );
	}

	private void Event_ServerGetWheelOptions()
	{
		StartCoroutine( ServerGetWheelOptions.Process() );
	}

	private void Event_ServerCommitWheelSpin()
	{
		StartCoroutine( ServerCommitWheelSpin.Process() );
	}

	private void Event_ServerGetChaoWheelOptions()
	{
		StartCoroutine( ServerGetChaoWheelOptions.Process() );
	}

	private void Event_ServerCommitChaoWheelSpin( ServerConstants.ChaoSpinType type )
	{
		StartCoroutine( ServerCommitChaoWheelSpin.Process( type ) );
	}

	private void Event_ServerEquipChao( int chaoId, ServerChaoState.ChaoDealing chaoDealing )
	{
		StartCoroutine( ServerEquipChao.Process( chaoId, chaoDealing ) );
	}

	private void Event_ServerGetChaoPowerUpData()
	{
		StartCoroutine( ServerGetChaoPowerUpData.Process() );
	}

	private void Event_ServerChaoPowerUp( int chaoId )
	{
		StartCoroutine( ServerChaoPowerUp.Process( chaoId ) );
	}

	private void Event_ServerGetTokenExchangeList()
	{
		StartCoroutine( ServerGetTokenExchangeList.Process() );
	}

	private void Event_ServerTokenExchange( int exchangeItemId )
	{
		StartCoroutine( ServerTokenExchange.Process( exchangeItemId ) );
	}

	private void Event_ServerPreparePurchase( int storeItemId )
	{
		StartCoroutine( ServerPreparePurchase.Process( storeItemId ) );
	}

	private void Event_ServerGetFriendsList( int first, int count )
	{
		StartCoroutine( ServerGetFriendsList.Process( first, count ) );
	}

	private void Event_ServerGetGameFriendsList( int first, int count )
	{
		StartCoroutine( ServerGetGameFriendsList.Process( first, count ) );
	}

	private void Event_ServerSendInvite( string friendId )
	{
		StartCoroutine( ServerSendInvite.Process( friendId ) );
	}

	private void Event_ServerRequestEnergy( string friendId )
	{
		StartCoroutine( ServerRequestEnergy.Process( friendId ) );
	}

	private void Event_ServerGetLeaderboardEntries( int first, int count, int friendFirst, int friendCount, bool weekBefore )
	{
		StartCoroutine( ServerGetLeaderboardEntries.Process( first, count, friendFirst, friendCount, weekBefore ) );
	}

	private void Event_ServerGetMessageList()
	{
		StartCoroutine( ServerGetMessageList.Process() );
	}

	private void Event_ServerSendMessage( string friendId, ServerMessageEntry.MessageType messageType, bool evocationPlayer, bool talkSend )
	{
		StartCoroutine( ServerSendMessage.Process( friendId, messageType, evocationPlayer, talkSend ) );
	}
}
