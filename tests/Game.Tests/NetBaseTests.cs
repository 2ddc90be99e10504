/*
 * Sends requests through NetBase with a minimal Probe subclass, and ServerStandIn serves canned
 * JSON files from a temporary folder. The first test reads each probe's status checks. The second
 * feeds NetUtil a reply with an undefined, a null and a wrong-typed value, plus absent keys. The
 * constructor writes the replies; Dispose deletes them and clears the static undefinedComparer the
 * second test sets.
 */
using System.IO;
using Belletra;
using LitJson;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// NetBase maps a reply's status and tells the failures apart; NetUtil reads what a reply lacks.
	/// </summary>
	public class NetBaseTests : System.IDisposable
	{
		private class Probe : NetBase
		{
			private readonly string m_action;
			/// <summary>
			/// Set only when DoDidSuccess runs, so it tells a success that reached parsing from a
			/// failure that never did.
			/// </summary>
			public bool m_read;

			public Probe( string action )
			{
				m_action = action;
			}

			protected override void DoRequest()
			{
				// The action name selects the reply file of the same name under action in the
				// served folder.
				SetAction( m_action );
			}

			protected override void DoDidSuccess( JsonData jdata )
			{
				m_read = true;
			}

			protected override void DoDidSuccessEmulation()
			{
			}

			public override void GenerateRequest()
			{
			}
		}

		private readonly string m_data = Path.Combine( Path.GetTempPath(), "GameTests-replies" );

		public NetBaseTests()
		{
			Directory.CreateDirectory( Path.Combine( m_data, "action" ) );
			// Statuses 0, 6, 11 and 99 give success, maintenance, a known error and an unknown
			// code.
			foreach ( int status in new[] { 0, 6, 11, 99 } )
			{
				File.WriteAllText( Path.Combine( m_data, "action", "status" + status + ".json" ), "{ \"statusCode\": " + status + " }" );
			}
			File.WriteAllText( Path.Combine( m_data, "action", "garbled.json" ), "<html>" );
		}

		public void Dispose()
		{
			Directory.Delete( m_data, true );
			NetBase.undefinedComparer = null;
		}

		/// <summary>
		/// Blocks the test by pumping the server until the probe has finished, whatever the
		/// outcome.
		/// </summary>
		private static Probe Send( string action )
		{
			Probe probe = new Probe( action );
			probe.Request();
			ServerStandIn.RunUntil( () => !probe.IsExecuting() );
			return probe;
		}

		[Fact]
		public void MapsTheStatusAndTellsTheFailuresApart()
		{
			Probe ok, maintenance, notEnoughRings, unknown, garbled, missing, unreachable;
			using ( new ServerStandIn( m_data ) )
			{
				ok = Send( "status0" );
				maintenance = Send( "status6" );
				notEnoughRings = Send( "status11" );
				unknown = Send( "status99" );
				garbled = Send( "garbled" );
				missing = Send( "nothing" );
			}
			// Sent after the server is disposed, so nothing answers, unlike the missing file,
			// which was asked of a running server.
			unreachable = Send( "status0" );

			Assert.True( ok.IsSucceeded() && ok.m_read && !ok.IsUnavailableFailed() );
			// Maintenance neither succeeds nor reaches DoDidSuccess.
			Assert.True( maintenance.IsMaintenance() && !maintenance.IsSucceeded() && !maintenance.m_read );
			Assert.Equal( ServerInterface.StatusCode.NotEnoughRings, notEnoughRings.resultStCd );
			// A known error code maps to its own status and doesn't count as unavailable; an
			// unknown code and a non-JSON reply both become OtherError, and the unknown code
			// counts as unavailable.
			Assert.False( notEnoughRings.IsUnavailableFailed() );
			Assert.Equal( ServerInterface.StatusCode.OtherError, unknown.resultStCd );
			Assert.True( unknown.IsUnavailableFailed() );
			Assert.Equal( ServerInterface.StatusCode.OtherError, garbled.resultStCd );
			// A missing reply file and an unreachable server both count as not reachable; the
			// unreachable request also counts as unavailable.
			Assert.True( missing.IsNotReachability() && unreachable.IsNotReachability() && unreachable.IsUnavailableFailed() );
		}

		[Fact]
		public void NetUtilReadsMissingAndUndefinedValuesAsEmpty()
		{
			// Marks the string undefined as a missing value, so count below reads as absent.
			NetBase.undefinedComparer = "undefined";
			JsonData reply = JsonMapper.ToObject( "{ \"count\": \"undefined\", \"name\": null, \"list\": 3 }" );

			// Undefined and absent keys read as 0, null reads as a null string, and a non-array
			// value or an absent key reads as an empty array. A player state parsed under a
			// missing key gets zero energy and no items.
			Assert.False( NetUtil.IsExist( reply, "count" ) );
			Assert.Equal( 0, NetUtil.GetJsonInt( reply, "count" ) );
			Assert.Equal( 0L, NetUtil.GetJsonLong( reply, "absent" ) );
			Assert.Null( NetUtil.GetJsonString( reply, "name" ) );
			Assert.Equal( 0, NetUtil.GetJsonArray( reply, "list" ).Count );
			Assert.Equal( 0, NetUtil.GetJsonArray( reply, "absent" ).Count );
			ServerPlayerState state = NetUtil.AnalyzePlayerStateJson( reply, "playerState" );
			Assert.Equal( 0, state.m_numEnergy );
			Assert.Empty( state.m_items );
		}
	}
}
