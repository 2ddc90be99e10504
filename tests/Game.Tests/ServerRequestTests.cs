/*
 * Drives server requests end to end against a ServerStandIn that is started for each test. Events
 * or NetBase requests go through ServerInterface, the test runs engine frames until an answer
 * arrives, and handlers registered with EventDispatch record what they heard in m_heard. xUnit
 * builds a fresh instance for each test, so the constructor registers three event names and
 * Dispose unregisters the same names, clears the engine loop and stops the server.
 */
using System.Collections.Generic;
using System.IO;
using Belletra;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Request events through ServerInterface to the stand-in, and the events their Process
	/// coroutines raise.
	/// </summary>
	public class ServerRequestTests : System.IDisposable
	{
		/// <summary>
		/// Started as the field is initialized, before the constructor body runs, and stopped last
		/// in Dispose.
		/// </summary>
		private readonly ServerStandIn m_server = new ServerStandIn();
		private readonly List<string> m_heard = new List<string>();

		public ServerRequestTests()
		{
			new GameObject( "Server" ).AddComponent<ServerInterface>();
			foreach ( string name in new[] { "ServerSendMessage_Succeeded", "ServerSendMessage_Failed", "ServerLogin_Succeeded" } )
			{
				// EventDispatch delivers each event to this object's method named Event_ plus the
				// event name, passing the event's arguments.
				EventDispatch.RegisterInterest( name, this );
			}
		}

		public void Dispose()
		{
			foreach ( string name in new[] { "ServerSendMessage_Succeeded", "ServerSendMessage_Failed", "ServerLogin_Succeeded" } )
			{
				EventDispatch.UnregisterInterest( name, this );
			}
			EngineLoop.Clear();
			m_server.Dispose();
		}

		private void Event_ServerSendMessage_Succeeded( ServerPlayerState playerState, List<ServerPresentState> presents )
		{
			// Records the energy count, the number of presents and the first present's item id;
			// presents[0] throws if the reply's list is empty.
			m_heard.Add( "sent " + playerState.m_numEnergy + " " + presents.Count + " " + presents[0].m_itemId );
		}

		private void Event_ServerSendMessage_Failed( ServerInterface.StatusCode statusCode )
		{
			m_heard.Add( "failed " + statusCode );
		}

		private void Event_ServerLogin_Succeeded()
		{
			m_heard.Add( "logged in" );
		}

		[Fact]
		public void SendMessageSucceedsWithTheServersValuesAndFailsWithoutAFriend()
		{
			// With an empty friend id the expected record is a failure with MissingParameter, and
			// it is heard before the second request is sent.
			EventDispatch.GenerateEvent( "ServerSendMessage", "", ServerMessageEntry.MessageType.SendEnergy, false, true );
			// RunUntil gives up after 300 frames, so an answer that never comes shows up as a
			// failed assertion rather than a hang.
			ServerStandIn.RunUntil( () => m_heard.Count == 1 );
			EventDispatch.GenerateEvent( "ServerSendMessage", "friend-0001", ServerMessageEntry.MessageType.SendEnergy, false, true );
			ServerStandIn.RunUntil( () => m_heard.Count == 2 );

			Assert.Equal( new[] { "failed MissingParameter", "sent 5 1 920000" }, m_heard );
			// The same exchange also leaves the server's total distance in
			// ServerInterface.PlayerState.
			Assert.Equal( 52340L, ServerInterface.PlayerState.m_totalDistance );
		}

		/// <summary>
		/// Each row is one request that is already built; the theory sends every one and expects an
		/// Ok status from the ServerStandIn's data.
		/// </summary>
		public static IEnumerable<object[]> BuiltRequests()
		{
			yield return new object[] { new NetDebugDeleteInviteData( 1 ) };
			yield return new object[] { new NetDebugResetGameData() };
			yield return new object[] { new NetDebugResetTutorialData( 1 ) };
			yield return new object[] { new NetDebugUpgradeAllChao( 1 ) };
			yield return new object[] { new NetServerBeforeRankNotice() };
			yield return new object[] { new NetServerChaoPowerUp( 400000 ) };
			yield return new object[] { new NetServerContinue( 1 ) };
			yield return new object[] { new NetServerEquipChao( 400000, 1 ) };
			yield return new object[] { new NetServerGetChaoPowerUpData() };
			yield return new object[] { new NetServerGetEnergyBoostList() };
			yield return new object[] { new NetServerGetFriendsList( 0, 10 ) };
			yield return new object[] { new NetServerGetMileageData() };
			yield return new object[] { new NetServerGetTokenExchangeList() };
			yield return new object[] { new NetServerGetVersionData() };
			yield return new object[] { new NetServerReLogin( "line-1", "alt-1", "token-1" ) };
			yield return new object[] { new NetServerSelectCharacter( 300001 ) };
			yield return new object[] { new NetServerSendInvite( "friend-0001" ) };
			yield return new object[] { new NetServerSendReviewNotice() };
			yield return new object[] { new NetServerSetTutorialComplete( 1 ) };
			yield return new object[] { new NetServerTokenExchange( 1 ) };
			yield return new object[] { new NetServerGetChaoWheelOptions() };
			yield return new object[] { new NetServerCommitChaoWheelSpin( ServerConstants.ChaoSpinType.RSR ) };
			yield return new object[] { new NetServerPreparePurchase( 1 ) };
			yield return new object[] { new NetServerGetNoticeInfo() };
			yield return new object[] { new NetServerGetRingItemList() };
			yield return new object[] { new NetServerGetDailyMissionData() };
			yield return new object[] { new NetServerRequestEnergy( "10000003" ) };
			yield return new object[] { new NetServerGetGameFriendsList( 0, 10 ) };
			yield return new object[] { new NetServerGetLeaderboardEntries( 0, 10, 0, 10, false ) };
			yield return new object[] { new NetServerUpdateMessage( 11, int.MinValue, 1767225600, ServerMessageEntry.MessageState.Used ) };
		}

		[Theory]
		[MemberData( nameof( BuiltRequests ) )]
		public void EachBuiltRequestSucceedsFromTheStandInsData( NetBase net )
		{
			net.Request();
			// Frames run until the request stops executing or the 300-frame limit passes.
			ServerStandIn.RunUntil( () => !net.IsExecuting() );
			Assert.Equal( ServerInterface.StatusCode.Ok, net.resultStCd );
		}

		/// <summary>
		/// Starts at a value that no request here sends, so the assertion fails if the event is
		/// never raised.
		/// </summary>
		private int m_retriedFirst = -9;

		private void Event_ServerGetLeaderboardEntries( int first, int count, int friendFirst, int friendCount, bool weekBefore )
		{
			m_retriedFirst = first;
		}

		[Fact]
		public void LeaderboardRetryAsksForTheSamePage()
		{
			EventDispatch.RegisterInterest( "ServerGetLeaderboardEntries", this );
			// GenerateRequest raises ServerGetLeaderboardEntries at once with the constructor's
			// arguments, so the handler has already run before interest is dropped and no frame is
			// needed.
			new NetServerGetLeaderboardEntries( 20, 10, 0, 10, false ).GenerateRequest();
			EventDispatch.UnregisterInterest( "ServerGetLeaderboardEntries", this );

			Assert.Equal( 20, m_retriedFirst );
		}

		private void Event_ServerSelectCharacter_Succeeded()
		{
			m_heard.Add( "selected" );
		}

		[Fact]
		public void PlayersSendConvertsItsArgumentsAndReportsABadOne()
		{
			StringWriter output = new StringWriter();
			Commands commands = new Commands( output );
			EventDispatch.RegisterInterest( "ServerSelectCharacter_Succeeded", this );
			// These three calls cover a bad value, a missing value and a good one. Only the last
			// reaches the server, so m_heard gets one entry and the output gets one line for each
			// of the first two.
			commands.Run( "send Server Event_ServerSelectCharacter two" );
			commands.Run( "send Server Event_ServerSelectCharacter" );
			commands.Run( "send Server Event_ServerSelectCharacter 300001" );
			ServerStandIn.RunUntil( () => m_heard.Count == 1 );
			EventDispatch.UnregisterInterest( "ServerSelectCharacter_Succeeded", this );

			Assert.Equal( new[] { "selected" }, m_heard );
			// Carriage returns are removed so the expected text holds under either line-ending
			// convention.
			Assert.Equal( "bad argument \"two\" for Int32 characterId\nEvent_ServerSelectCharacter takes 1 arguments: Int32 characterId\n", output.ToString().Replace( "\r", "" ) );
		}

		[Fact]
		public void LoginFillsTheLoginSettingTutorialAndPresentState()
		{
			// A present is held before login, and afterwards the list must hold exactly the two
			// items the login brings.
			ServerInterface.PresentList.Add( new ServerPresentState() );
			EventDispatch.GenerateEvent( "ServerLogin", "line-1", "alt-1", "token-1", "guest-1" );
			ServerStandIn.RunUntil( () => m_heard.Count == 1 );

			Assert.Equal( "logged in", m_heard[0] );
			Assert.Equal( "line-1", ServerInterface.LoginState.m_lineId );
			Assert.Equal( "session-0001", ServerInterface.LoginState.sessionId );
			Assert.Equal( 720L, ServerInterface.SettingState.m_energyRefreshTime );
			Assert.Equal( 910000, ServerInterface.SettingState.m_invitBaseIncentive.m_itemId );
			// The login's tutorial state marks step 0 complete and step 1 not.
			Assert.True( ServerInterface.TutorialState.IsComplete( 0 ) );
			Assert.False( ServerInterface.TutorialState.IsComplete( 1 ) );
			Assert.Equal( new[] { 900000, 910000 }, ServerInterface.PresentList.ConvertAll( p => p.m_itemId ) );
		}
	}
}
