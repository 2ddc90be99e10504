/*
 * Builds a scene with one object holding ServerInterface and GameServerTest, sends Console output
 * to m_log, and presses the panel's buttons by their labels through Commands. Each test waits with
 * ServerStandIn.RunUntil until the log or ServerInterface shows the result; Dispose restores the
 * console and clears the engine loop and the server.
 */
using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The game server test panel with ServerInterface in the scene, against the stand-in.
	/// </summary>
	public class GameServerTestPanelTests : IDisposable
	{
		private readonly ServerStandIn m_server = new ServerStandIn();
		private readonly StringWriter m_log = new StringWriter();
		/// <summary>
		/// Read when fields are set up, before the constructor redirects Console, so Dispose can
		/// put the original writer back.
		/// </summary>
		private readonly TextWriter m_console = Console.Out;

		public GameServerTestPanelTests()
		{
			Console.SetOut( m_log );
			SceneBuilder.Build( new[] { "Server=ServerInterface,GameServerTest" } );
			EngineLoop.RunFrame();
		}

		public void Dispose()
		{
			Console.SetOut( m_console );
			EngineLoop.Clear();
			m_server.Dispose();
		}

		[Fact]
		public void LoginWithAnEmptyIdFailsAndResumesTimeAndPlayerStateIsDumped()
		{
			Commands commands = new Commands( TextWriter.Null );
			commands.Run( "press Login" );
			ServerStandIn.RunUntil( () => m_log.ToString().Contains( "Login failed" ) );
			// No id is given, so the login fails with MissingParameter, and the time scale is back
			// at 1 afterwards.
			Assert.Contains( "Login failed with status MissingParameter", m_log.ToString() );
			Assert.Equal( 1f, Time.timeScale );

			commands.Run( "press Retrieve Player State" );
			ServerStandIn.RunUntil( () => m_log.ToString().Contains( "PlayerState:" ) );
			Assert.Contains( "PlayerState: energy 5/5", m_log.ToString() );
			Assert.Equal( 52340L, ServerInterface.PlayerState.m_totalDistance );
		}

		[Fact]
		public void FriendsListIsLoggedAndTheRankingTakesItsRewardsAndReturningFriends()
		{
			Commands commands = new Commands( TextWriter.Null );
			commands.Run( "press Get Friends List" );
			ServerStandIn.RunUntil( () => m_log.ToString().Contains( "Get Friends List succeeded" ) );
			Assert.Contains( "Get Friends List succeeded - 1 friends", m_log.ToString() );

			// Cleared first, so the wait for a count above zero only ends with this request's
			// entries.
			ServerInterface.LeaderboardEntries.Clear();
			commands.Run( "press Get Leaderboard Entries" );
			ServerStandIn.RunUntil( () => ServerInterface.LeaderboardEntries.Count > 0 );
			// Incentives come in entry order, 3000, 2000 and 1000; only the second entry counts as
			// a comeback, and the player's own entry has the 1000 incentive.
			Assert.Equal( new[] { 3000, 2000, 1000 }, ServerInterface.LeaderboardEntries.ConvertAll( e => e.m_rankIncentiveItemNum ) );
			Assert.Equal( new[] { false, true, false }, ServerInterface.LeaderboardEntries.ConvertAll( e => e.IsComeback() ) );
			Assert.Equal( 1000, ServerInterface.MyLeaderboardEntry.m_rankIncentiveItemNum );
			Assert.True( ServerInterface.LeaderboardFriendEntries[1].IsRequestedEnergy() );
		}
	}
}
