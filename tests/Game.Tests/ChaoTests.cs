/*
 * Tests the chao pages, the rental gate before a run and the chao in a run, with a ServerStandIn
 * answering from a data folder and a scene read from menu-chao.txt. Start can copy the server data
 * and let a test rewrite JSON replies before the server is made; it then builds the scene and
 * waits for the first start page. Loading, pictures and dialog transitions take frames, so the
 * helpers step frames with RunUntil until a condition holds. The three events registered in the
 * constructor are recorded in m_events in arrival order. Dispose undoes the global state the tests
 * change: registrations, the chao power-up parameter, the engine loop, the server, the platform
 * instance, the menu flow, the button blocks and the time scale.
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
	/// The chao pages and the chao in a run, in the README's scene (stubs/Player/scenes/menu-chao.txt)
	/// after the login, against the stand-in hosted here.
	/// </summary>
	public class ChaoTests : IDisposable
	{
		/// <summary>
		/// Walks five folders up from the test output folder to reach the scene file. If the build
		/// output moves, this depth must change to match.
		/// </summary>
		private static readonly string SceneFile = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "stubs", "Player", "scenes", "menu-chao.txt" );

		private readonly Commands m_commands = new Commands( TextWriter.Null );
		private readonly List<string> m_events = new List<string>();
		/// <summary>
		/// Set only by Start; Dispose calls Dispose on it, and every test here calls Start first.
		/// </summary>
		private ServerStandIn m_server;

		public ChaoTests()
		{
			ServerStandIn.DataFolderWithStrings( "GameChaoTests" );
			foreach ( string name in new[] { "ServerGetChaoRentalStates_Succeeded", "OnEggmanGetEmerald", "OnEggmanDisappeared" } )
			{
				// The handlers below are named Event_ followed by each registered event name.
				EventDispatch.RegisterInterest( name, this );
			}
		}

		public void Dispose()
		{
			EventDispatch.UnregisterInterest( "ServerGetChaoRentalStates_Succeeded", this );
			EventDispatch.UnregisterInterest( "OnEggmanGetEmerald", this );
			EventDispatch.UnregisterInterest( "OnEggmanDisappeared", this );
			// OnGameReset lets run components drop per-run state; the last test sees the token
			// generator's TokenID go to 0 on this event.
			EventDispatch.GenerateEvent( "OnGameReset" );
			// Clears the ForwardEnemy parameter that the run test gives Chao0, so later tests
			// start without it.
			PowerUps.SetParameter( PowerUps.Type.ForwardEnemy, 0.0f, PowerUps.Source.Chao0 );
			EngineLoop.Clear();
			m_server.Dispose();
			SocialPlatform.m_inst = null;
			MenuFlow.ResetFlow();
			// Lifts the login and error button blocks so that buttons in a later test are not left
			// blocked.
			GuiTrigger.ButtonBlockOff( GuiTrigger.eButtonBlockMode.Login );
			GuiTrigger.ButtonBlockOff( GuiTrigger.eButtonBlockMode.Error );
			TimeScaler.SystemScale = 1.0f;
		}

		private void Event_ServerGetChaoRentalStates_Succeeded( List<ServerChaoRentalState> states, int lastOffset )
		{
			// Records only the count, so two replies of two rentals each read as "rentals 2"
			// twice.
			m_events.Add( "rentals " + states.Count );
		}

		private void Event_OnEggmanGetEmerald()
		{
			m_events.Add( "emerald" );
		}

		private void Event_OnEggmanDisappeared()
		{
			m_events.Add( "disappeared" );
		}

		/// <summary>Logs in on the stand-in's data, or on a copy that the change makes, and lands.</summary>
		private void Start( Action<string> changeData = null )
		{
			string data = null;
			// When a change is given, the data is copied to a fresh folder and the callback gets
			// its action folder to rewrite. Otherwise data stays null and the server is made with
			// null.
			if ( changeData != null )
			{
				data = ServerStandIn.CopyData( "GameChaoTestsServer" );
				changeData( Path.Combine( data, "action" ) );
			}
			m_server = new ServerStandIn( data );
			SceneBuilder.Build( SceneBuilder.ReadSceneFile( SceneFile ) );
			// The scene goes through the login, so frames run until the first start page is
			// active, then ten more.
			RunUntil( () => Active( "Menu/m_firstStartPage" ) );
			Run( "frames 10" );
		}

		private void Run( params string[] lines )
		{
			foreach ( string line in lines )
			{
				m_commands.Run( line );
			}
		}

		private static GameObject Find( string path )
		{
			return SceneBuilder.FindPath( path );
		}

		private static bool Active( string path )
		{
			GameObject found = Find( path );
			return found != null && found.activeInHierarchy;
		}

		private static string Text( string path )
		{
			UILabel label = Find( path ).GetComponent<UILabel>();
			// Text comes from a UILabel if there is one, otherwise from UISysFontSetting; a path
			// with neither throws.
			return label != null ? label.text : Find( path ).GetComponent<UISysFontSetting>().text;
		}

		private static Texture Picture( string path )
		{
			GameObject found = Find( path );
			// A missing object gives null rather than throwing, so RunUntil conditions can poll
			// before the object exists.
			return found != null ? found.GetComponent<UITexture>().mainTexture : null;
		}

		/// <summary>Runs frames until the page or dialog has moved in, when its buttons take taps.</summary>
		private static void Shown( string path )
		{
			// A page takes taps only once it is visible and no longer in transition.
			RunUntil( () => Find( path ).GetComponent<GuiTrigger>().Visible && !Find( path ).GetComponent<GuiTrigger>().Transition );
		}

		/// <summary>Runs frames until the condition holds, for pictures that come a few frames after they are asked for.</summary>
		private static void RunUntil( Func<bool> done )
		{
			// Gives up after ten rounds without failing, so the asserts that follow report a
			// condition that never held.
			for ( int i = 0; i < 10 && !done(); ++i )
			{
				ServerStandIn.RunUntil( done );
			}
		}

		/// <summary>Whether Eggman's model, loaded under his place, shows.</summary>
		private static bool EggmanShown()
		{
			// Only the first child is checked; with no model loaded yet, the method returns false.
			foreach ( Transform model in Find( "Run/Eggman/m_transform" ).transform )
			{
				return model.gameObject.activeInHierarchy;
			}
			return false;
		}

		private static void AddTutorialNine( string action, bool complete )
		{
			string login = Path.Combine( action, "Login", "login.json" );
			// Puts a tutorial entry with id 9 first in login.json's tutorialList by plain text
			// replace. If the exact text "\"tutorialList\": [" is not in the file, nothing
			// changes.
			File.WriteAllText( login, File.ReadAllText( login ).Replace( "\"tutorialList\": [", "\"tutorialList\": [{\"id\": 9, \"isComplete\": " + ( complete ? "true" : "false" ) + "}, " ) );
		}

		[Fact]
		public void ChaoListFillsItsPagesAndDrawsTheEquipAndThePowerUpAgain()
		{
			Start();
			Run( "click Menu/m_firstStartPage/Chao" );
			RunUntil( () => Picture( "Menu/ChaoPage/Cell8/m_chaoImage" ) != null );
			Shown( "Menu/ChaoPage" );

			Assert.False( Active( "Dialogs/ServerInfo" ) );
			Assert.Equal( "1/2", Text( "Menu/ChaoPage/m_pageText" ) );
			Assert.Equal( "Rings +25%", Text( "Menu/ChaoPage/m_getRingText" ) );
			// A gauge scale of 125 goes with the "Rings +25%" text above it.
			Assert.Equal( 125.0f, Find( "Menu/ChaoPage/m_getRingGauge" ).transform.localScale.x, 3 );
			Assert.Equal( "2", Text( "Menu/ChaoPage/m_chaoRouletteFreeToken/m_textLabel" ) );
			Assert.Equal( "Chao", Text( "Menu/ChaoPage/Cell0/m_nameLabel" ) );
			Assert.Equal( "Lv.2", Text( "Menu/ChaoPage/Cell0/m_levelLabel" ) );
			Assert.True( Active( "Menu/ChaoPage/Cell0/m_leaderImage" ) );
			// The first digit sprite of the leader's power rank reads num_1 before the power-up
			// done at the end.
			Assert.Equal( "num_1", Find( "Menu/ChaoPage/Cell0/m_chaoPowerRank/m_spriteNum/m_spriteImage[0]" ).GetComponent<UISprite>().spriteName );
			Assert.Equal( "Lv.Max", Text( "Menu/ChaoPage/Cell2/m_levelLabel" ) );
			Assert.True( Find( "Menu/ChaoPage/Cell2/m_rarityImage[2]" ).GetComponent<UISprite>().enabled );
			// Green Chao is not owned: no level and no button.
			Assert.False( Active( "Menu/ChaoPage/Cell5/m_levelLabel" ) );
			Assert.False( Active( "Menu/ChaoPage/Cell5/m_buttonObject" ) );

			// Page 2 holds two chao: Cell1 is active and Cell2 is not.
			Run( "click Menu/ChaoPage/Next", "frames 30" );
			Assert.Equal( "2/2", Text( "Menu/ChaoPage/m_pageText" ) );
			Assert.Equal( "Star Chao", Text( "Menu/ChaoPage/Cell0/m_nameLabel" ) );
			Assert.True( Active( "Menu/ChaoPage/Cell1" ) );
			Assert.False( Active( "Menu/ChaoPage/Cell2" ) );
			// From 2/2, the first Previous gives 1/2 and the second wraps to 2/2; the Next below
			// then wraps back to 1/2.
			Run( "click Menu/ChaoPage/Previous", "frames 10", "click Menu/ChaoPage/Previous", "frames 30" );
			Assert.Equal( "2/2", Text( "Menu/ChaoPage/m_pageText" ) );
			Run( "click Menu/ChaoPage/Next", "frames 30" );
			Assert.Equal( "1/2", Text( "Menu/ChaoPage/m_pageText" ) );

			// Makes Hero Chao (400001) the sub. The leader mark on Cell0 stays, as checked after
			// the server's reply.
			Run( "send Menu/ChaoPage/Cell1 Trigger_SelectButton" );
			Shown( "Dialogs/ChaoPopup" );
			Assert.Equal( "Hero Chao", Text( "Dialogs/ChaoPopup/m_nameLabel" ) );
			Run( "send Dialogs/ChaoPopup Trigger_SubButton" );
			RunUntil( () => ServerInterface.PlayerState.m_subChaoId == 400001 );
			Run( "frames 10" );
			Assert.True( Active( "Menu/ChaoPage/Cell1/m_subImage" ) );
			Assert.True( Active( "Menu/ChaoPage/Cell0/m_leaderImage" ) );

			Run( "send Menu/ChaoPage/Cell0 Trigger_SelectButton" );
			Shown( "Dialogs/ChaoPopup" );
			Run( "send Dialogs/ChaoPopup Trigger_PowerUpButton" );
			// Waits for the server's power-up of chao 400000 to reach level 2, then checks that
			// the rank digit is redrawn as num_2.
			RunUntil( () => ServerInterface.PlayerState.ChaoStateById( 400000 ).PowerUpLevel == 2 );
			Run( "frames 5" );
			Assert.Equal( "num_2", Find( "Menu/ChaoPage/Cell0/m_chaoPowerRank/m_spriteNum/m_spriteImage[0]" ).GetComponent<UISprite>().spriteName );
		}

		[Fact]
		public void RentalGateAsksTheRentalsAndTheRentedChaoGoesWithTheRun()
		{
			Start();
			Run( "click Menu/m_firstStartPage/Play" );
			RunUntil( () => Active( "Menu/RentalPage/List/item_000001" ) && Picture( "Menu/RentalPage/List/item_000001/mChaoTexture" ) != null );
			Shown( "Menu/RentalPage" );

			// Two rental requests, each answered with two entries, came in before the list showed.
			Assert.Equal( new[] { "rentals 2", "rentals 2" }, m_events );
			Assert.False( Active( "Dialogs/ServerInfo" ) );
			Assert.Equal( "Aki", Text( "Menu/RentalPage/List/item_000000/mNameLabel" ) );
			Assert.Equal( "Lv.5", Text( "Menu/RentalPage/List/item_000000/mLevelLabel" ) );
			Assert.Equal( "icon_rare_r_00", Find( "Menu/RentalPage/List/item_000000/mRaritySprite" ).GetComponent<UISprite>().spriteName );
			Assert.Equal( "Select", Text( "Menu/RentalPage/List/item_000000/Info/Select/Label" ) );
			Assert.Equal( "Lv.Max", Text( "Menu/RentalPage/List/item_000001/mLevelLabel" ) );
			Run( "frames 60" );
			// The second friend's chao is locked: the time left shows in its Lock label and its
			// Select label is disabled.
			Assert.Equal( "59 min", Text( "Menu/RentalPage/List/item_000001/Info/Lock" ) );
			Assert.False( Find( "Menu/RentalPage/List/item_000001/Info/Select/Label" ).GetComponent<UILabel>().enabled );
			Assert.False( Active( "Menu/RentalPage/NoFriend" ) );

			// Seven energy and no boost offered today: the boost popup, once a day.
			Shown( "Dialogs/EnergyBoostPopup" );
			Run( "send Dialogs/EnergyBoostPopup Trigger_OkButton" );
			RunUntil( () => DialogStack.GetDialogTrigger( DialogStack.Type.EnergyBoostPopup ).Idling );
			// Turning the page off and on makes it ask for rentals again, so a third event
			// arrives.
			Find( "Menu/RentalPage" ).SetActive( false );
			Find( "Menu/RentalPage" ).SetActive( true );
			RunUntil( () => m_events.Count == 3 );
			Run( "frames 20" );
			Assert.False( Active( "Dialogs/EnergyBoostPopup" ) );

			// A locked chao cannot be picked; the other is kept by OK and goes with the run.
			Run( "click Menu/RentalPage/List/item_000001/Info/Select", "frames 10" );
			// Select on the locked chao opens no popup.
			Assert.False( Active( "Dialogs/ChaoPopup" ) );
			Run( "click Menu/RentalPage/List/item_000000/Info/Select" );
			Shown( "Dialogs/ChaoPopup" );
			Assert.Equal( "Hero Chao", Text( "Dialogs/ChaoPopup/m_nameLabel" ) );
			Run( "send Dialogs/ChaoPopup Trigger_OkButton", "frames 10" );
			Assert.Equal( "Remove", Text( "Menu/RentalPage/List/item_000000/Info/Select/Label" ) );
			Run( "click Menu/RentalPage/Ok" );
			RunUntil( () => Active( "Menu/StartPage" ) );

			// After OK, the friend's id and the rented chao's ids (400001, with 3D id 420001) are
			// kept for the run.
			Assert.Equal( "10000002", MenuChaoRental.RentalChaoFriendId );
			Assert.Equal( 400001, DataMediator.GetOwnChaoRentalId() );
			Assert.Equal( 420001, DataMediator.GetOwnChaoRental3dId() );
		}

		[Fact]
		public void RentalGateStartsTheRunAtOnceBeforeTheFirstRunTutorial()
		{
			// While tutorial 9 is incomplete, Play goes straight to the start page, with no rental
			// request and no rental page.
			Start( action => AddTutorialNine( action, false ) );
			Run( "click Menu/m_firstStartPage/Play" );
			RunUntil( () => Active( "Menu/StartPage" ) );

			Assert.Empty( m_events );
			Assert.False( Active( "Menu/RentalPage" ) );
		}

		[Fact]
		public void RefusedRentalRequestTakesDownTheGatesWaitingDialog()
		{
			// A statusCode 1 reply takes down the gate's waiting dialog, leaving the play page and
			// no rental page.
			Start( action => File.WriteAllText( Path.Combine( action, "Chao", "getChaoRentalStates.json" ), "{ \"statusCode\": 1 }" ) );
			Run( "click Menu/m_firstStartPage/Play" );
			RunUntil( () => Active( "Watcher/m_dialogProperties/m_guiTrigger" ) );
			Run( "frames 20" );

			Assert.False( Active( "Dialogs/ServerInfo" ) );
			Assert.True( Active( "Menu/PlayPage" ) );
			Assert.False( Active( "Menu/RentalPage" ) );
		}

		[Fact]
		public void EmptyRentalListShowsTheInvitation()
		{
			// An empty chaoRentalState array shows the NoFriend invitation instead of a list.
			Start( action => File.WriteAllText( Path.Combine( action, "Chao", "getChaoRentalStates.json" ), "{ \"statusCode\": 0, \"serverTime\": 1767225600, \"lastOffset\": -1, \"chaoRentalState\": [] }" ) );
			Run( "click Menu/m_firstStartPage/Play" );
			RunUntil( () => Active( "Menu/RentalPage/NoFriend" ) );
			Assert.Equal( "No chao of friends to rent. Invite a friend to get Red Star Rings x5!", Text( "Menu/RentalPage/NoFriend" ) );
		}

		[Fact]
		public void BottomEdgeOfTheRentalListShowsItsLastScreen()
		{
			// 28 friends' chao: the bottom edge moves the window back to the last six.
			string rentals = string.Join( ", ", Enumerable.Range( 0, 28 ).Select( i => string.Format(
				"{{\"friendId\": \"300000{0:D2}\", \"name\": \"Friend {0}\", \"url\": \"\", \"nextRentalAt\": 0, \"chaoData\": {{\"chaoId\": 400001, \"level\": 1, \"status\": 1}}}}", i ) ) );
			// Friend ids run from 30000000 to 30000027, and names from Friend 0 to Friend 27.
			Start( action => File.WriteAllText( Path.Combine( action, "Chao", "getChaoRentalStates.json" ),
				"{ \"statusCode\": 0, \"serverTime\": 1767225600, \"lastOffset\": -1, \"chaoRentalState\": [" + rentals + "] }" ) );
			Run( "click Menu/m_firstStartPage/Play" );
			RunUntil( () => Active( "Menu/RentalPage/List/item_000027" ) );
			// With 28 entries, the bottom edge fills slots 0 to 5 with entries 22 to 27 (28 - 6 =
			// 22) and leaves slot 6 unused.
			Run( "send Menu/RentalPage/List Trigger_ReachListEdge Bottom" );

			Assert.Equal( "Friend 22", Text( "Menu/RentalPage/List/item_000000/mNameLabel" ) );
			Assert.Equal( "Friend 27", Text( "Menu/RentalPage/List/item_000005/mNameLabel" ) );
			Assert.False( Active( "Menu/RentalPage/List/item_000006" ) );
		}

		[Fact]
		public void TokenExchangeGreysWhatTheTokensDoNotPayAndDrawsTheResultAgain()
		{
			string action = null;
			// The callback changes nothing and only keeps the copied action folder, so the test
			// can edit the token list while the server runs.
			Start( data => action = data );
			Run( "click Menu/m_firstStartPage/Tokens" );
			Shown( "Menu/m_chaoTokenExchangePage" );
			const string first = "Menu/m_chaoTokenExchangePage/m_chaoTokenIconPos[0]/Token(Clone)";
			const string second = "Menu/m_chaoTokenExchangePage/m_chaoTokenIconPos[1]/Token(Clone)";
			RunUntil( () => Picture( first + "/m_itemImageTexture" ) != null && Picture( second + "/m_itemImageTexture" ) != null );

			Assert.Equal( "Hero Chao", Text( first + "/m_nameLabel" ) );
			Assert.Equal( "x1", Text( first + "/m_itemNumLabel" ) );
			Assert.Equal( "x10", Text( first + "/m_requiredTokenList_1[0]/m_count" ) );
			// An offer the tokens can pay has a white name. One they cannot pay has a grey name
			// and a blocked button.
			Assert.Equal( Color.white, Find( first + "/m_nameLabel" ).GetComponent<UILabel>().color );
			Assert.Equal( Color.grey, Find( second + "/m_nameLabel" ).GetComponent<UILabel>().color );
			Assert.True( Find( second ).GetComponent<GuiButtonBlocker>().Blocked );
			Assert.False( Find( first ).GetComponent<GuiButtonBlocker>().Blocked );

			Run( "click " + first );
			Shown( "Dialogs/RewardPopup" );
			Assert.Equal( "Give Gold Tokenx10, and get Hero Chaox1?", Text( "Dialogs/RewardPopup/m_label" ) );
			Run( "send Dialogs/RewardPopup Trigger_OkButton" );
			// Waits until the player's count of item 220001 reads 2 after the exchange.
			RunUntil( () => ServerInterface.PlayerState.GetNumItemById( 220001 ) == 2 );
			Run( "frames 5" );

			// After the exchange, the first offer can no longer be paid, so it turns grey.
			Assert.Equal( Color.grey, Find( first + "/m_nameLabel" ).GetComponent<UILabel>().color );

			// Opened again on a list whose second offer costs one gold token: its confirm lists no
			// row of the two-cost layout that the item showed before.
			string list = Path.Combine( action, "Store", "getTokenExchangeList.json" );
			// Swaps the second offer's two-item cost for one item 220001. The exact JSON text must
			// be in the file, or the list stays the same.
			File.WriteAllText( list, File.ReadAllText( list )
				.Replace( "{\"itemId\": 220001, \"numItem\": 20}, {\"itemId\": 220000, \"numItem\": 1}", "{\"itemId\": 220001, \"numItem\": 1}" ) );
			Run( "click Menu/m_chaoTokenExchangePage/Back" );
			Shown( "Menu/m_firstStartPage" );
			Run( "click Menu/m_firstStartPage/Tokens" );
			Shown( "Menu/m_chaoTokenExchangePage" );
			// Waits until the reopened page shows the new single cost of x1.
			RunUntil( () => Text( second + "/m_requiredTokenList_1[0]/m_count" ) == "x1" );
			Run( "click " + second );
			Shown( "Dialogs/RewardPopup" );
			Assert.Equal( "Give Gold Tokenx1, and get Dark Chaox1?", Text( "Dialogs/RewardPopup/m_label" ) );
		}

		[Fact]
		public void ChaoGoWithTheRunAndAnswerDamageRevivalAndEggman()
		{
			Start();
			// Equips chao 400001 as the sub through the Platform object's server event.
			Run( "send Platform Event_ServerEquipChao 400001 Sub" );
			RunUntil( () => ServerInterface.PlayerState.m_subChaoId == 400001 );
			// Gives Chao0 a ForwardEnemy ability. The leader's model is then expected in the
			// FrontLeader slot rather than Leader, with its busy effect playing.
			PowerUps.SetParameter( PowerUps.Type.ForwardEnemy, 1.0f, PowerUps.Source.Chao0 );
			Run( "send Run/Chao Load", "send Run/HUD LoadTexture" );
			RunUntil( () => ChaoManager.Instance.IsLoaded && !ChaoHUD.Instance.IsLoading() );
			Run( "frames 2" );

			Assert.True( Active( "Run/Chao/FrontLeader/420000(Clone)" ), "Run/Chao/FrontLeader/420000(Clone)" );
			Assert.False( Active( "Run/Chao/Leader" ) );
			Assert.True( Active( "Run/Chao/Sub/420001(Clone)" ), "Run/Chao/Sub/420001(Clone)" );
			Assert.False( Active( "Run/Chao/Rental" ) );
			Assert.True( Find( "Run/Chao/FrontLeader/m_busyEffectBase(Clone)" ).GetComponent<ParticleSystem>().isPlaying, "busy" );
			Assert.NotNull( ChaoHUD.Instance.GetTexture( 0 ) );
			Assert.NotNull( ChaoHUD.Instance.GetTexture( 1 ) );
			// Only the leader and the sub have HUD textures; slot 2 stays empty with no rental.
			Assert.Null( ChaoHUD.Instance.GetTexture( 2 ) );

			// Damage reaches a chao only when the ability is its own.
			Run( "send Run/Chao Event_OnChaoDamaged ForwardEnemy Chao1", "frames 2" );
			Assert.True( Active( "Run/Chao/FrontLeader" ), "a damage of the sub's" );
			// The same damage with source Chao0 hides the front leader; the revival three frames
			// later shows it again.
			Run( "send Run/Chao Event_OnChaoDamaged ForwardEnemy Chao0", "frames 2" );
			Assert.False( Active( "Run/Chao/FrontLeader" ) );
			Run( "send Run/Chao Event_OnChaoRevival ForwardEnemy Chao0", "frames 3" );
			Assert.True( Active( "Run/Chao/FrontLeader" ), "revived" );

			Run( "send Run/Eggman Load" );
			RunUntil( () => Eggman.Instance.IsLoaded() );
			Assert.False( EggmanShown() );
			// After 125 frames, the emerald event has fired with Eggman still hidden. play shows
			// him, and two frames later he disappears.
			Run( "frames 125" );
			Assert.Equal( new[] { "emerald" }, m_events );
			Eggman.Instance.play();
			Assert.True( EggmanShown() );
			Run( "frames 2" );
			Assert.Equal( new[] { "emerald", "disappeared" }, m_events );
			Assert.False( EggmanShown() );
			Eggman.Instance.play();
			// A finished game during play hides Eggman and stops his animation at once.
			EventDispatch.GenerateEvent( "OnGameFinished" );
			Assert.False( EggmanShown() );
			Assert.False( Eggman.Instance.IsAnim );

			// The load's fade releases the run's chao.
			EventDispatch.GenerateEvent( "OnLoadFadeOutEnd" );
			Assert.False( Active( "Run/Chao/FrontLeader" ) );
			Assert.False( Active( "Run/Chao/Sub" ) );
		}

		[Fact]
		public void TokenOfTheRunSpawnsPastItsDistanceAfterASpringAndIsCollectedOnce()
		{
			Start();
			// Starts the act with an empty list, an empty string, 0 and false, then waits for the
			// generator to pick token 220001.
			EventDispatch.GenerateEvent( "ServerStartAct", new object[] { new List<int>(), string.Empty, 0, false } );
			RunUntil( () => ChaoTokenGenerator.Instance.TokenID == 220001 );
			ChaoTokenGenerator generator = ChaoTokenGenerator.Instance;

			// After a spring, 250 distance is too little to spawn and 350 is enough. Once
			// IsSpawned is set, no spawn is allowed.
			Run( "send Run/Sonic set_CumulativeDistanceTravelled 250", "send Run/Tokens Event_OnSpringStart Bank" );
			Assert.False( generator.CanSpawn() );
			Run( "send Run/Sonic set_CumulativeDistanceTravelled 350" );
			Assert.True( generator.CanSpawn() );
			ChaoTokenGenerator.IsSpawned = true;
			Assert.False( generator.CanSpawn() );

			// Placed on the middle spline of Run/Track, the token sits at (0, 1, 10) and is not
			// collected while the runner stays away.
			Run( "send Run/Token Place null Run/Track Run/Track/Middle", "frames 1" );
			Assert.Equal( new Vector3( 0.0f, 1.0f, 10.0f ), Find( "Run/Token" ).transform.position );
			Run( "frames 10" );
			Assert.Equal( 0, generator.CollectedTokenID );

			// Magnet and dash bring the token in: it is collected as 220001 and ends at (0, 0.5,
			// 0).
			Run( "send Run/Sonic StartMagnet 10", "send Run/Sonic StartDash 5", "frames 30" );
			Assert.Equal( 220001, generator.CollectedTokenID );
			Assert.Equal( new Vector3( 0.0f, 0.5f, 0.0f ), Find( "Run/Token" ).transform.position );

			// One token a run: the next block offers none.
			Run( "send Run/Tokens Event_OnSpringStart Bank" );
			Assert.False( generator.CanSpawn() );
			// The reset clears the token picked for the run.
			EventDispatch.GenerateEvent( "OnGameReset" );
			Assert.Equal( 0, generator.TokenID );
		}
	}
}
