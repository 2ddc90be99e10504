using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Belletra;
using LitJson;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The mileage window and its map in the scene the README runs, against the stand-in hosted here.
	/// Each of the map's 3x3 chips holds its own 3x3 points, placed so that the cell (x, y) of the map
	/// stands at (x, -y) from the map.
	/// </summary>
	public class MileageMapTests : IDisposable
	{
		private const string Map = "Window/m_camera/m_mapObject[0]";
		private const string Template = Map + "/m_eventTemplate";

		private static readonly string[] WindowScene =
		{
			"Boot=BelletraComponents", "Server=ServerInterface", "Watcher=CommunicationErrorWatcher", "Global State=LanguageStrings",
			"!ErrorDialog=ErrorDialogProperties,GuiTrigger", "ErrorDialog:m_guiTrigger=ErrorDialog", "Watcher:m_dialogProperties=ErrorDialog",
			"Login=MenuLoginManager", "!Login/LoginPage=GuiTrigger", "Login:m_loginPage=Login/LoginPage",
			"!Window=MenuMileageWindow", "Window/m_camera=MenuMileageMapCamera,Camera", Map + "=MenuMileageMap",
			"Window/m_camera/m_mapObject[1]=MenuMileageMap", "Window/m_camera/m_mapObject[1]:localPosition=20,0,0",
			"!" + Template + "=MenuMileageMapObject", Template + "/m_sprite=UISprite", Template + "/m_label=UILabel",
			Template + ":m_moveEndReceiver=", "Window/m_player=MenuMileageMapObject", "Window/m_player/m_sprite=UISprite",
			"Window/m_player:m_moveEndReceiver=Window", "Window:m_buttonObject[0]=", "Window/m_mapNum[0]=NumImage",
			"Window:m_mapNum[0]=", "Window/m_mapNum[0]:m_spriteImage[0]=", "Window/m_mapNum[0]:m_spriteNameFormat=num_{0}"
		};

		private static readonly string ServedData = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "data" );

		private readonly Commands m_commands = new Commands( TextWriter.Null );
		private readonly ServerStandIn m_server;

		public MileageMapTests()
		{
			m_server = new ServerStandIn();
			ServerStandIn.EmptyDataFolder( "GameMileageTests" );
			List<string> scene = new List<string>( WindowScene );
			for ( int chip = 0; chip < 9; ++chip )
			{
				scene.Add( Map + "/m_mapChip[" + chip + "]=MenuMileageMapChip" );
				for ( int point = 0; point < 9; ++point )
				{
					scene.Add( Map + "/m_mapChip[" + chip + "]/m_mapPoint[" + point + "]" );
				}
			}
			SceneBuilder.Build( scene );
			for ( int chip = 0; chip < 9; ++chip )
			{
				Find( Map + "/m_mapChip[" + chip + "]" ).transform.localPosition = new Vector3( chip % 3 * 3, -( chip / 3 * 3 ), 0 );
				for ( int point = 0; point < 9; ++point )
				{
					Find( Map + "/m_mapChip[" + chip + "]/m_mapPoint[" + point + "]" ).transform.localPosition = new Vector3( point % 3, -( point / 3 ), 0 );
				}
			}
			EngineLoop.RunFrame();

			// The database (road patterns) and the common strings, as the login's data load fetches them.
			FileVersionManager.Instance.GetInfo( Constants.FILE_DATABASE ).SetNewVersion( 1, "database_00000001.bytes" );
			FileVersionManager.Instance.GetInfo( Constants.FILE_MESSAGE ).SetNewVersion( 1, "message_common_00000001.bytes" );
			DbManager.Instance.ReDownload();
			LanguageStrings.First.ReloadStringFileFromServer();
			ServerStandIn.RunUntil( () => DbManager.Instance.IsLoaded && LanguageStrings.First.IsLoaded );
		}

		public void Dispose()
		{
			EngineLoop.Clear();
			m_server.Dispose();
			FileVersionManager.Instance.ResetAllVersion();
			MenuMileageWindow.RequestGetMileageData = true;
			GuiTrigger.ButtonBlockOff( GuiTrigger.eButtonBlockMode.Error );
			TimeScaler.SystemScale = 1.0f;
		}

		private static GameObject Find( string path )
		{
			return SceneBuilder.FindPath( path );
		}

		private static string Text( string path )
		{
			return Find( path ).GetComponent<UILabel>().text;
		}

		private static string Sprite( string path )
		{
			return Find( path ).GetComponent<UISprite>().spriteName;
		}

		/// <summary>The things on the map, in their order, each as its sprite and its label.</summary>
		private static string[] Things()
		{
			return Find( Map ).GetComponentsInChildren<MenuMileageMapObject>( true ).Where( obj => obj.eventType != MenuMileageMapObject.EventType.None )
				.Select( obj => obj.GetComponentInChildren<UISprite>().spriteName + " " + obj.GetComponentInChildren<UILabel>().text ).ToArray();
		}

		/// <summary>Where the object stands from the map.</summary>
		private static Vector3 FromMap( Component obj )
		{
			return obj.transform.position - Find( Map ).transform.position;
		}

		/// <summary>Shows the window, as the menu does, until its page has been built and shown.</summary>
		private static void Show()
		{
			Find( "Window" ).SetActive( true );
			ServerStandIn.RunUntil( () => Find( Map ).activeSelf && Find( Map ).GetComponentsInChildren<MenuMileageMapObject>().Length > 1 );
			EngineLoop.RunFrame();
		}

		[Fact]
		public void TheWindowAsksForTheMileageAndBuildsItsPagesFromTheReply()
		{
			Show();
			MenuMileageMapObject player = Find( "Window/m_player" ).GetComponent<MenuMileageMapObject>();
			Assert.Equal( "600 m to the next reward", Text( "Window/m_guideText" ) );
			Assert.Equal( "Rings x2", Text( "Window/m_bonusObject/m_bonusText" ) );
			Assert.NotNull( Find( "Window/m_incentiveImage" ).GetComponent<UITexture>().mainTexture );
			Assert.Equal( "num_2", Sprite( "Window/m_mapNum[0]/m_spriteImage[0]" ) );
			Assert.False( Find( "Window/m_nextButton" ).activeSelf );
			Assert.True( Find( "Window/m_prevButton" ).activeSelf );
			// The bonus strip from 500 to 900 goes down the middle column: its inner pieces have walls
			// left and right. Kim is 1000 into this map, which starts 800 into the course.
			Assert.Equal( new[]
			{
				"mm_bonus_ring ", "mm_bonus_ring_lr ", "mm_bonus_ring_lr ", "mm_bonus_ring_lr ", "mm_bonus_ring ",
				"mm_hint A bonus stretch lies ahead.", "mm_incentive 5", "mm_start ", "mm_goal ", "mm_friend Kim"
			}, Things() );
			// 600 of 1400 is 6 of the route's 14 steps: the branch into the dead end is no step of it.
			Assert.Equal( 600f, player.distance );
			Assert.Equal( new Vector3( 4, -3, 0 ), FromMap( player ) );

			m_commands.Run( "send Window Trigger_PrevButton" );
			Assert.Equal( "num_1", Sprite( "Window/m_mapNum[0]/m_spriteImage[0]" ) );
			Assert.Equal( new[] { "mm_start ", "mm_goal " }, Things() );
			Assert.False( player.gameObject.activeSelf );
			Assert.True( Find( "Window/m_nextButton" ).activeSelf );
			Assert.False( Find( "Window/m_prevButton" ).activeSelf );

			m_commands.Run( "send Window Trigger_NextButton" );
			Assert.Equal( "num_2", Sprite( "Window/m_mapNum[0]/m_spriteImage[0]" ) );
			Assert.Equal( 10, Things().Length );
			Assert.True( player.gameObject.activeSelf );

			// A drag moves the camera; the camera goes back and both maps scroll the other way.
			MenuMileageMapCamera camera = Find( "Window/m_camera" ).GetComponent<MenuMileageMapCamera>();
			camera.NowCameraPos += new Vector3( 5, 0, 0 );
			EngineLoop.RunFrame();
			Assert.Equal( Vector3.zero, camera.NowCameraPos );
			Assert.Equal( -5f, Find( Map ).transform.localPosition.x );
			Assert.Equal( 15f, Find( "Window/m_camera/m_mapObject[1]" ).transform.localPosition.x );
		}

		[Fact]
		public void ThePlayerRunsFromThePreviousDistanceToTheCurrentOneAndTheOkButtonComesBackAfterIt()
		{
			// The state a run's results leave: from 200 on the first map to 600 on the second.
			JsonData reply = JsonMapper.ToObject( File.ReadAllText( Path.Combine( ServedData, "action/Game/getMileageData.json" ) ) );
			ServerMileageState state = NetUtil.AnalyzeMileageStateJson( reply, string.Empty );
			state.prevMapIndex = 0;
			state.prevDistance = 200;
			state.CopyTo( ServerInterface.MileageState );
			MenuMileageWindow.RequestGetMileageData = false;

			Show();
			MenuMileageMapObject player = Find( "Window/m_player" ).GetComponent<MenuMileageMapObject>();
			GameObject ok = Find( "Window/m_buttonObject[0]" );
			Assert.Equal( "num_1", Sprite( "Window/m_mapNum[0]/m_spriteImage[0]" ) );
			Assert.Equal( new[] { "mm_incentive 3", "mm_start ", "mm_goal " }, Things() );
			Assert.False( ok.activeSelf );

			ServerStandIn.RunUntil( () => player.distance > 400 );
			Assert.False( Find( Map + "/incentive" ).activeSelf );
			ServerStandIn.RunUntil( () => Sprite( "Window/m_mapNum[0]/m_spriteImage[0]" ) == "num_2" );
			ServerStandIn.RunUntil( () => player.distance == 600f );
			Assert.False( ok.activeSelf );
			EngineLoop.RunFrames( 14 );
			Assert.False( ok.activeSelf );
			EngineLoop.RunFrames( 3 );
			Assert.True( ok.activeSelf );
			Assert.Equal( new Vector3( 4, -3, 0 ), FromMap( player ) );
			Assert.Equal( "600 m to the next reward", Text( "Window/m_guideText" ) );
		}

		[Fact]
		public void ARefusedRequestShowsTheErrorDialog()
		{
			m_server.Dispose();
			string refusing = Path.Combine( Path.GetTempPath(), "GameMileageRefusing" );
			Directory.CreateDirectory( Path.Combine( refusing, "action/Game" ) );
			File.WriteAllText( Path.Combine( refusing, "action/Game/getMileageData.json" ), "{ \"statusCode\": 1 }" );
			using ( new ServerStandIn( refusing ) )
			{
				Find( "Window" ).SetActive( true );
				ServerStandIn.RunUntil( () => Text( "ErrorDialog/m_messageLabel" ) != "" );
			}
			Assert.Equal( "The game will restart.", Text( "ErrorDialog/m_messageLabel" ) );
			Assert.Empty( Things() );
		}

		[Fact]
		public void TheRouteIsTheShortestWhereTheSearchReachesACellTwice()
		{
			// Chips of both long rows, then a middle row ending in a bend down to the goal at (8,4):
			// the route runs the start's row (y 2) to x 7, then down to y 4 and right, 10 steps.
			ServerMileageMap map = new ServerMileageMap();
			map.Location = 1;
			map.LandData = Enumerable.Repeat( 1, 9 ).ToArray();
			map.MapData = new[] { 510002, 510002, 510002, 0, 510002, 510006, 0, 0, 510005 };
			map.EventList.Add( new ServerMileageEvent { EventType = ServerMileageEvent.emEventType.Goal, Distance = 1000 } );
			MenuMileageMap mileageMap = Find( Map ).GetComponent<MenuMileageMap>();
			mileageMap.Init( null, map, new List<ServerMileageIncentive>(), new ServerMileageBonus() );

			Vector2[] route = Enumerable.Range( 0, 8 ).Select( x => new Vector2( x, -2 ) )
				.Concat( new[] { new Vector2( 7, -3 ), new Vector2( 7, -4 ), new Vector2( 8, -4 ) } ).ToArray();
			Assert.Equal( route, Enumerable.Range( 0, 11 ).Select( step => mileageMap.GetPosForDistance( step * 100 ) ).ToArray() );
		}
	}
}
