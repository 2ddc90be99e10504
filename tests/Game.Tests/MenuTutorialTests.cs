/*
 * Drives the menu tutorial controllers in a built scene. Each test builds TutorialScene plus any
 * override entries and logs in through ServerInterface with console-style commands. It then waits
 * until the player state and the chao wheel options have arrived, because Step3's Check reads
 * them. Step3 names Step4 as its next step, so one StartTutorial runs both steps in turn. Tutorial
 * ids raised as ServerSetTutorialComplete are collected in m_posts, in arrival order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Belletra;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The menu tutorial steps as the README builds them: a chain of two steps over a home page, its
	/// dialog through MenuTutorialSystem and the posts it raises, against the stand-in's login.
	/// </summary>
	public class MenuTutorialTests : IDisposable
	{
		/// <summary>
		/// Entries are Path=Components or Path:field=value. Step3 disables both home buttons and
		/// hands on to Step4. Step4 shows Home/Arrow, keeps Shop disabled and takes Home/Chao as
		/// its clear button. Step10 has no next step.
		/// </summary>
		private static readonly string[] TutorialScene =
		{
			"Boot=BelletraComponents", "Global State=LanguageStrings", "Server=ServerInterface", "Tutorials=MenuTutorialSystem",
			"Dialogs=DialogStack", "!Dialogs/MenuTutorial=GuiTrigger,MenuTutorialWindow", "Dialogs/MenuTutorial/m_captionLabel=UILabel",
			"Dialogs/MenuTutorial/m_messageLabel=UILabel", "Dialogs/MenuTutorial/m_OkButton=UIButtonMessage",
			"Dialogs/MenuTutorial/m_OkButton:target=Dialogs/MenuTutorial", "Dialogs/MenuTutorial/m_OkButton:functionName=Trigger_OkButton",
			"Home=GuiTrigger", "Home/Chao=UIButtonMessage,GuiButtonBlocker", "Home/Shop=UIButtonMessage,GuiButtonBlocker",
			"Home/Chao:target=Home", "Home/Chao:functionName=Show", "Home/Shop:target=Home", "Home/Shop:functionName=Show",
			"!Home/Arrow=UISprite", "Step3=MenuTutorialControler", "Step3:m_tutorialId=_3", "Step3:m_enableObject=",
			"Step3:m_disableButton=Home/Chao,Home/Shop", "Step3:m_clearButton=", "Step3:m_nextTutorial=Step4",
			"!Step4=MenuTutorialControler", "Step4:m_tutorialId=_4", "Step4:m_enableObject=Home/Arrow",
			"Step4:m_disableButton=Home/Shop", "Step4:m_clearButton=Home/Chao", "Step4:m_nextTutorial=",
			"Step10=MenuTutorialControler", "Step10:m_tutorialId=_10", "Step10:m_nextTutorial="
		};

		private readonly Commands m_commands = new Commands( TextWriter.Null );
		/// <summary>
		/// Holds every posted id in arrival order, so a repeated post shows up as an extra entry
		/// and a swapped order fails the sequence assertion.
		/// </summary>
		private readonly List<int> m_posts = new List<int>();
		/// <summary>
		/// The field initializer runs before the constructor body, so the server exists before any
		/// test runs; Dispose disposes it last.
		/// </summary>
		private readonly ServerStandIn m_server = new ServerStandIn();

		public MenuTutorialTests()
		{
			ServerStandIn.DataFolderWithStrings( "GameTests-tutorial" );
			// The handler is the private Event_ServerSetTutorialComplete, matched by the Event_
			// prefix plus this name. Dispose unregisters it so a later test's posts don't land in
			// this instance.
			EventDispatch.RegisterInterest( "ServerSetTutorialComplete", this );
			// Completion persists across steps, as the final Check of the chain test shows, so
			// this clears it before every test to keep one test's posts from disabling another's
			// steps.
			MenuTutorialControler.Reset();
		}

		public void Dispose()
		{
			EventDispatch.UnregisterInterest( "ServerSetTutorialComplete", this );
			EngineLoop.Clear();
			m_server.Dispose();
		}

		private void Event_ServerSetTutorialComplete( int tutorialId )
		{
			m_posts.Add( tutorialId );
		}

		/// <summary>Builds the scene and logs in, with the player's state and the chao wheels.</summary>
		private void Start( params string[] values )
		{
			// Overrides are appended after the base scene, so an entry such as
			// Step4:m_clearButton= replaces the base value for that field.
			SceneBuilder.Build( TutorialScene.Concat( values ) );
			// Gives the built components one frame before the login commands are sent to the
			// Server object.
			EngineLoop.RunFrame();
			m_commands.Run( "send Server Event_ServerLogin line-1 alt-1 token-1 guest-1" );
			m_commands.Run( "send Server Event_ServerRetrievePlayerState" );
			m_commands.Run( "send Server Event_ServerGetChaoWheelOptions" );
			// Pumps the server until both values are positive; Step3's Check depends on rings and
			// the wheel cost, so checking earlier would read an empty state.
			ServerStandIn.RunUntil( () => ServerInterface.ChaoWheelOptions.Cost > 0 && ServerInterface.PlayerState.m_numRings > 0 );
		}

		private static MenuTutorialControler Step( string path )
		{
			return SceneBuilder.FindPath( path ).GetComponent<MenuTutorialControler>();
		}

		private static bool Enabled( string path )
		{
			// Reads the UIButtonMessage enabled flag, which is the flag the steps toggle through
			// m_disableButton and m_clearButton.
			return SceneBuilder.FindPath( path ).GetComponent<UIButtonMessage>().enabled;
		}

		[Fact]
		public void AChainShowsItsDialogBlocksTheButtonsAndPostsEachStepOnce()
		{
			Start();
			Assert.False( Step( "Step10" ).Check() );
			Assert.True( Step( "Step3" ).Check() );

			Step( "Step3" ).StartTutorial();
			// Twelve frames let the tutorial dialog open and fill its labels before the text and
			// buttons are read.
			m_commands.Run( "frames 12" );
			Assert.Equal( "Spin the chao roulette with your rings.", SceneBuilder.FindPath( "Dialogs/MenuTutorial/m_messageLabel" ).GetComponent<UILabel>().text );
			Assert.False( Enabled( "Home/Chao" ) );
			Assert.False( Enabled( "Home/Shop" ) );

			// OK ends Step3, and Step4 starts: the arrow appears, Chao comes back as Step4's clear
			// button, and Shop stays disabled.
			m_commands.Run( "click Dialogs/MenuTutorial/m_OkButton" );
			m_commands.Run( "frames 30" );
			Assert.True( SceneBuilder.FindPath( "Home/Arrow" ).activeSelf );
			Assert.True( Enabled( "Home/Chao" ) );
			Assert.False( Enabled( "Home/Shop" ) );

			m_commands.Run( "click Home/Chao" );
			// Clicking the clear button ends Step4. Waiting until the system stops updating
			// ensures both posts have gone out before m_posts is compared with exactly 3 then 4.
			ServerStandIn.RunUntil( () => !MenuTutorialSystem.Instance.IsUpdating() );
			Assert.Equal( new[] { 3, 4 }, m_posts );
			Assert.False( SceneBuilder.FindPath( "Home/Arrow" ).activeSelf );
			Assert.True( Enabled( "Home/Shop" ) );
			Assert.False( Step( "Step3" ).Check() );
		}

		[Fact]
		public void ALastStepEndedByItsOkPostsOnce()
		{
			// With no clear button, Step4 can only be ended by its dialog's OK, which must post 4
			// once and deactivate the Step4 object.
			Start( "Step4:m_clearButton=" );
			Step( "Step4" ).StartTutorial();
			m_commands.Run( "frames 12" );
			m_commands.Run( "click Dialogs/MenuTutorial/m_OkButton" );
			ServerStandIn.RunUntil( () => !MenuTutorialSystem.Instance.IsUpdating() );

			Assert.Equal( new[] { 4 }, m_posts );
			Assert.False( SceneBuilder.FindPath( "Step4" ).activeSelf );
		}

		[Fact]
		public void TheChaoWheelStepAsksForTheCampaignsCostWhileItRuns()
		{
			Start();
			// Four rings and no bought rings still pass Check with the login's wheel cost, so any
			// later change in Check comes from the campaign alone.
			ServerInterface.PlayerState.m_numRings = 4;
			ServerInterface.PlayerState.m_numBuyRings = 0;
			Assert.True( Step( "Step3" ).Check() );

			long now = Utility.GetCurrentUnixTime();
			ServerInterface.CampaignState.RegistCampaign( new ServerCampaignData { campaignType = (int)Constants.Campaign.emType.ChaoRouletteCost, iContent = 3, beginDate = now - 20, endDate = now - 10 } );
			Assert.False( Step( "Step3" ).Check() );
		}
	}
}
