/*
 * Holds the client's copy of server state in static, get-only properties, and turns named request
 * events into running requests. On Awake it looks through its own private instance methods and,
 * for each one whose name begins with Event_, registers for the event named by the rest; OnDestroy
 * unregisters the same names. Each handler only starts the matching Process coroutine on this
 * component, which later updates the static state and raises the result event. The state objects
 * are created once and never replaced, so Process code fills them in place and screens can keep
 * references to them.
 */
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
		/// <summary>
		/// The values match the numbers the server sends, so renumbering them breaks the mapping;
		/// -1 keeps the client's own case apart from every other value here, which run from 0 to
		/// 13.
		/// </summary>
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

	/// <summary>
	/// Each property has no setter and is built once by its initializer, so all instances of this
	/// component share the same objects for the whole process; replies are copied into them, as
	/// ServerGetWheelOptions and ServerEquipChao do, rather than assigned.
	/// </summary>
	public static ServerPlayerState				PlayerState				{ get; } = new ServerPlayerState();
	public static ServerLoginState				LoginState				{ get; } = new ServerLoginState();
	public static ServerSettingState			SettingState			{ get; } = new ServerSettingState();
	public static ServerTutorialState			TutorialState			{ get; } = new ServerTutorialState();
	public static ServerCampaignState			CampaignState			{ get; } = new ServerCampaignState();
	public static List<ServerPresentState>		PresentList				{ get; } = new List<ServerPresentState>();
	public static ServerWheelOptions			WheelOptions			{ get; } = new ServerWheelOptions();
	public static ServerChaoWheelOptions		ChaoWheelOptions		{ get; } = new ServerChaoWheelOptions();
	/// <summary>
	/// This is a second instance of the same type as ChaoWheelOptions, so the two wheels keep their
	/// data separately.
	/// </summary>
	public static ServerChaoWheelOptions		ChaoWheelOptionsRSR		{ get; } = new ServerChaoWheelOptions();
	public static List<ServerChaoPowerUpState>	ChaoPowerUpList			{ get; } = new List<ServerChaoPowerUpState>();
	/// <summary>
	/// ServerGetRingItemList clears and refills this list in place, so a screen holding a reference
	/// to it sees the new items.
	/// </summary>
	public static List<ServerRingItemState>		RingItemList			{ get; } = new List<ServerRingItemState>();
	public static ServerEnergyBoostState		EnergyBoostState		{ get; } = new ServerEnergyBoostState();
	public static ServerContinueCostState		ContinueCostState		{ get; } = new ServerContinueCostState();
	public static ServerMileageState			MileageState			{ get; } = new ServerMileageState();
	public static ServerSpecialSaleItem			SpecialSaleItem			{ get; } = new ServerSpecialSaleItem();
	public static List<ServerItemState>			DailyMissionBonusList	{ get; } = new List<ServerItemState>();
	/// <summary>
	/// FriendsList holds every social-platform friend, and GameFriendsList holds only those who
	/// play, with energy-request expiry and comeback flags; FindFriendByID searches only
	/// FriendsList.
	/// </summary>
	public static List<ServerFriendEntry>		FriendsList				{ get; } = new List<ServerFriendEntry>();
	public static List<ServerGameFriendEntry>	GameFriendsList			{ get; } = new List<ServerGameFriendEntry>();
	// The ranking of this week, and of the week before.
	public static ServerLeaderboardEntry		MyLeaderboardEntry				{ get; } = new ServerLeaderboardEntry();
	public static ServerLeaderboardEntry		BeforeMyLeaderboardEntry		{ get; } = new ServerLeaderboardEntry();
	public static List<ServerLeaderboardEntry>	LeaderboardEntries				{ get; } = new List<ServerLeaderboardEntry>();
	public static List<ServerLeaderboardEntry>	BeforeLeaderboardEntries		{ get; } = new List<ServerLeaderboardEntry>();
	/// <summary>
	/// Friends in a ranking are held as game-friend entries, not leaderboard entries, so they carry
	/// state flags and an expire time but no score or rank.
	/// </summary>
	public static List<ServerGameFriendEntry>	LeaderboardFriendEntries		{ get; } = new List<ServerGameFriendEntry>();
	public static List<ServerGameFriendEntry>	BeforeLeaderboardFriendEntries	{ get; } = new List<ServerGameFriendEntry>();
	public static ServerNoticeInfo				NoticeInfo				{ get; } = new ServerNoticeInfo();
	public static ServerNoticeMessage			NoticeMessage			{ get; } = new ServerNoticeMessage();

	/// <summary>
	/// The friend of FriendsList with that platform id, or null.
	/// </summary>
	public static ServerFriendEntry FindFriendByID( string id )
	{
		// For strings, == compares values ordinally. With several friends of one id, the first in
		// list order is returned; a null id matches only an entry whose id is also null.
		return FriendsList.Find( friend => friend.m_hspId == id );
	}

	/// <summary>
	/// DeclaredOnly limits the scan to methods declared on the runtime type itself, so inherited
	/// ones are skipped. NonPublic is what finds the private Event_ handlers, and a public Event_
	/// method would be missed. Instance leaves out static methods.
	/// </summary>
	private const BindingFlags Handlers = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	/// <summary>
	/// Listens for every request event that a handler below is named after.
	/// </summary>
	private void Awake()
	{
		// Awake and OnDestroy run the same scan on the same runtime type, so they yield the same
		// names; this keeps each registration paired with its unregistration.
		foreach ( MethodInfo method in GetType().GetMethods( Handlers ) )
		{
			if ( method.Name.StartsWith( "Event_" ) )
			{
				// Substring strips the prefix, so Event_ServerLogin registers for the event named
				// ServerLogin; renaming a handler renames the event it listens for.
				EventDispatch.RegisterInterest( method.Name.Substring( "Event_".Length ), this );
			}
		}
	}

	/// <summary>
	/// Unregisters every name that Awake registered, so a destroyed component no longer stays
	/// listed as a listener.
	/// </summary>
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

	/// <summary>
	/// Each handler returns at once after starting a coroutine on this component. Unity stops those
	/// coroutines if this GameObject is destroyed or deactivated, and then no result event is
	/// raised. Nothing here checks for a request already running, so several requests of one kind
	/// can run at the same time.
	/// </summary>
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

	private void Event_ServerGetChaoRentalStates( int offset, int count )
	{
		StartCoroutine( ServerGetChaoRentalStates.Process( offset, count ) );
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

	private void Event_ServerUpdateMessage( int messageId, int operatorMessageId, long serverTime, ServerMessageEntry.MessageState messageState )
	{
		StartCoroutine( ServerUpdateMessage.Process( messageId, operatorMessageId, serverTime, messageState ) );
	}
}
