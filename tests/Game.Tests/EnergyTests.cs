/*
 * Checks the energy panel, the energy store front and the boost button against a ServerStandIn
 * that serves the player's state and the energy boost list. Start builds the scene, asks the
 * server for both and runs frames until the boost table and the energy renewal time have arrived.
 * Tests then read the lit token sprites, labels and visibility through small path lookups. The
 * no-energy test rewrites the copied player state and the start reply before Start, which is why
 * the server is created in Start and not in a field initializer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The energy strip with its start of a run, the energy store front and the boost button, as the
	/// README builds the scene, against the stand-in.
	/// </summary>
	public class EnergyTests : IDisposable
	{
		private static readonly string[] EnergyScene =
		{
			"Watcher=CommunicationErrorWatcher", "!ErrorDialog=ErrorDialogProperties,GuiTrigger", "ErrorDialog:m_guiTrigger=ErrorDialog",
			"Watcher:m_dialogProperties=ErrorDialog", "Server=ServerInterface", "Global State=LanguageStrings,EnergyStorage,SettingParam",
			"Platform=PlugInController,MenuLoginManager,MenuServerLogin", "!Login=GuiTrigger", "Platform:m_loginPage=Login", "Dialogs=DialogStack",
			"!Dialogs/ServerInfo=GuiTrigger", "Panel=MenuEnergyPanel", "Panel:m_tokenSprite[4]=", "Panel/Start=UIButtonMessage",
			"Panel:m_startGameTrigger=Panel/Start", "Panel/Start:target=Game", "Panel/Start:functionName=Show", "!Game=GuiTrigger",
			"Front=StoreFrontEnergy", "!Home=GuiTrigger", "Home/Boost=MenuEnergyBoostButton", "Home/Boost:m_energyPanel=Panel",
			"Home/Boost/m_costEnegry=NumImage", "Home/Boost/m_costEnegry:m_spriteImage[0]=", "Home/Boost/m_costEnegry:m_spriteNameFormat=num_{0}",
			"Open=UIButtonMessage", "Open:target=Home", "Open:functionName=Show"
		};

		private readonly Commands m_commands = new Commands( TextWriter.Null );
		/// <summary>
		/// Assigned in Start, and Dispose assumes Start has run.
		/// </summary>
		private ServerStandIn m_server;

		public EnergyTests()
		{
			ServerStandIn.DataFolderWithStrings( "GameTests-energy" );
		}

		public void Dispose()
		{
			EngineLoop.Clear();
			m_server.Dispose();
			// Clears the SocialPlatform instance the scene sets, so the next test starts without
			// one.
			SocialPlatform.m_inst = null;
		}

		/// <summary>Starts the stand-in on the data folder and the scene, with the player's state and the boosts from the server.</summary>
		private void Start( string dataPath = null )
		{
			m_server = new ServerStandIn( dataPath );
			SceneBuilder.Build( EnergyScene );
			m_commands.Run( "frames 2" );
			// Sends the two events directly to the Server object so their replies arrive from the
			// served data.
			m_commands.Run( "send Server Event_ServerRetrievePlayerState" );
			m_commands.Run( "send Server Event_ServerGetEnergyBoostList" );
			// Both conditions must hold: a Ring boost entry must exist and the renewal time must
			// be set.
			ServerStandIn.RunUntil( () => ServerInterface.EnergyBoostState.Get( Belletra.Constants.EnergyBoost.emType.Ring ) != null && EnergyStorage.RenewsAt.Ticks > 0 );
			m_commands.Run( "frames 30" );
		}

		private static MenuEnergyPanel Panel()
		{
			return SceneBuilder.FindPath( "Panel" ).GetComponent<MenuEnergyPanel>();
		}

		private static int LitTokens()
		{
			// Checks sprites 0 to 4 and counts those that are enabled.
			return Enumerable.Range( 0, 5 ).Count( i => SceneBuilder.FindPath( "Panel/m_tokenSprite[" + i + "]" ).GetComponent<UISprite>().enabled );
		}

		private static string Text( string path )
		{
			return SceneBuilder.FindPath( path ).GetComponent<UILabel>().text;
		}

		private static bool Shown( string path )
		{
			return SceneBuilder.FindPath( path ).activeInHierarchy;
		}

		[Fact]
		public void StripShowsTheEnergyAndTheStartOfARunSetsTheBoostsAndStartsTheGame()
		{
			Start();
			Assert.Equal( 5, LitTokens() );
			// With full energy the time label shows a count. In the no-energy test it shows a
			// minutes:seconds clock.
			Assert.Equal( "+2", Text( "Panel/m_timeCountLabel" ) );
			Assert.False( Shown( "Front/m_requestButton" ) );

			Panel().energyBoost = 1;
			Panel().RequestStartGame( new List<int> { 120000 }, "" );
			// The ServerInfo dialog is up while the start request waits for its reply.
			Assert.True( DialogStack.GetDialogTrigger( DialogStack.Type.ServerInfo ).Visible );
			ServerStandIn.RunUntil( () => Shown( "Game" ) );
			Assert.True( Shown( "Game" ) );
			// These 1200 and 1100 match the "x1.2" and "x1.1" the boost button shows for one step.
			Assert.Equal( 1200, RingStorage.EnergyBoost );
			Assert.Equal( 1100, ScoreTracker.EnergyBoost );
		}

		[Fact]
		public void EachBoostTapRaisesTheCostUpToTheEnergyHeldAndThenStartsAgain()
		{
			Start();
			m_commands.Run( "click Open" );
			m_commands.Run( "frames 10" );
			// The first digit sprite shows cost 1 before any tap.
			Assert.Equal( "num_1", SceneBuilder.FindPath( "Home/Boost/m_costEnegry/m_spriteImage[0]" ).GetComponent<UISprite>().spriteName );
			Assert.False( Shown( "Home/Boost/m_ringText" ) );
			Assert.Equal( "Spend more energy for a boost.", Text( "Home/Boost/m_boostText" ) );

			m_commands.Run( "send Home/Boost Trigger_EnergyBoost" );
			Assert.Equal( "num_2", SceneBuilder.FindPath( "Home/Boost/m_costEnegry/m_spriteImage[0]" ).GetComponent<UISprite>().spriteName );
			Assert.Equal( "Rings x1.2", Text( "Home/Boost/m_ringText" ) );
			Assert.Equal( "Score x1.1", Text( "Home/Boost/m_scoreText" ) );
			// Paying cost 2 out of 5 energy leaves 3 tokens lit.
			Assert.Equal( 3, LitTokens() );

			// Starting from cost 2, these taps take the cost up to the 5 energy held, and the last
			// tap sets the boost back to 0.
			for ( int tap = 0; tap < 4; ++tap )
			{
				m_commands.Run( "send Home/Boost Trigger_EnergyBoost" );
			}
			Assert.Equal( 0, Panel().energyBoost );
			Assert.False( Shown( "Home/Boost/m_ringText" ) );
		}

		[Fact]
		public void WithNoEnergyTheRequestButtonShowsABoostTapStaysAtOneAndARefusedStartLeavesThePanelWorking()
		{
			string data = ServerStandIn.CopyData( "GameTests-noenergy" );
			string state = Path.Combine( data, "action/Player/getPlayerState.json" );
			// string.Replace changes nothing if this exact text is absent, so the test would then
			// run with full energy.
			File.WriteAllText( state, File.ReadAllText( state ).Replace( "\"numEnergy\": 5, \"numBuyEnergy\": 2, \"energyMax\": 5, \"energyRenewsAt\": 1767225600",
				"\"numEnergy\": 0, \"numBuyEnergy\": 0, \"energyMax\": 5, \"energyRenewsAt\": 1893456000" ) );
			// The start request is answered with status code 10.
			File.WriteAllText( Path.Combine( data, "action/Game/actStart.json" ), "{ \"statusCode\": 10 }" );
			Start( data );
			Assert.Equal( 0, LitTokens() );
			Assert.Matches( "^[0-9]+:[0-9][0-9]$", Text( "Panel/m_timeCountLabel" ) );
			Assert.True( Shown( "Front/m_requestButton" ) );

			m_commands.Run( "click Open" );
			m_commands.Run( "send Home/Boost Trigger_EnergyBoost" );
			// With no energy held, a tap leaves the boost at 0.
			Assert.Equal( 0, Panel().energyBoost );

			Panel().RequestStartGame( new List<int>(), "" );
			// After the refused start the waiting dialog closes and the game is not shown.
			ServerStandIn.RunUntil( () => !DialogStack.GetDialogTrigger( DialogStack.Type.ServerInfo ).Visible );
			Assert.False( DialogStack.GetDialogTrigger( DialogStack.Type.ServerInfo ).Visible );
			Assert.False( Shown( "Game" ) );
			EventDispatch.GenerateEvent( "OnEnergyAwarded", 3 );
			m_commands.Run( "frames 40" );
			// After 3 energy is awarded and 40 frames run, two tokens are lit and the request
			// button is hidden again.
			Assert.Equal( 2, LitTokens() );
			Assert.False( Shown( "Front/m_requestButton" ) );
		}
	}
}
