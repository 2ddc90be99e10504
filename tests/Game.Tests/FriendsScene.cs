using System;
using System.IO;
using System.Linq;
using Belletra;
using Player;
using UnityEngine;

namespace Game.Tests
{
	/// <summary>
	/// The friends scene of the README (the login scene with the dialogs, the tutorials, the player
	/// pictures and the settings) and a page's arguments, against the stand-in hosted here on its data
	/// or a changed copy of it; the guest logs in and lands on the first start page.
	/// </summary>
	internal sealed class FriendsScene : IDisposable
	{
		private static readonly string[] BaseScene =
		{
			"State=GameState", "Menu=MenuStack", "!Menu/m_firstStartPage=GuiTrigger", "Global State=LanguageStrings",
			"Platform=BelletraComponents,PlugInController,ServerInterface,ClientDataVersionWatcher,MenuServerLogin,MenuLoginManager,MenuLeaderboardInitializer,MenuTutorialSystem,PlayerImageManager,CommunicationErrorWatcher,SettingParam",
			"!Login=GuiTrigger,MenuServerLoginEnable", "Loading=GuiTrigger,MenuLoadRequiredData",
			"!Leaderboards=GuiTrigger,MenuLeaderboard", "Leaderboards/m_entryTemplate=UIDragPanelContents,UIDragCamera",
			"Platform:m_loginPage=Login", "Platform:m_menuLeaderboard=Leaderboards", "Dialogs=DialogStack",
			"!Dialogs/MessagePopup=GuiTrigger,PopupMessage", "!Dialogs/ServerInfo=GuiTrigger", "!Dialogs/RewardPopup=GuiTrigger,PopupReward",
			"!Dialogs/PresentPopup=GuiTrigger,PopupPresent", "Dialogs/MessagePopup/m_messageLabel=UILabel", "Dialogs/RewardPopup/m_label=UILabel",
			"Dialogs/PresentPopup/m_messageLabel=UILabel"
		};

		private readonly Commands m_commands = new Commands( TextWriter.Null );
		private readonly ServerStandIn m_server;
		private int m_loginEnds;

		/// <summary>Starts the scene with the page's arguments, the stand-in answering from its data as the change leaves a copy.</summary>
		public FriendsScene( string[] page, Action<string> changeData = null )
		{
			ServerStandIn.EmptyDataFolder( "GameFriendsTests-" + Guid.NewGuid().ToString( "N" ) );
			if ( FileVersionManager.Instance != null )
			{
				FileVersionManager.Instance.ResetAllVersion();
			}
			string data = null;
			if ( changeData != null )
			{
				data = ServerStandIn.CopyData( "GameFriendsTestsServer" );
				changeData( data );
			}
			m_server = new ServerStandIn( data );
			EventDispatch.RegisterInterest( "OnEndLoginFlow", this );
			Login( page );
		}

		/// <summary>Builds the scene and runs the guest's login to the first start page.</summary>
		public void Login( string[] page )
		{
			int ends = m_loginEnds;
			SceneBuilder.Build( BaseScene.Concat( page ) );
			RunUntil( () => m_loginEnds > ends );
			Run( "frames 10" );
		}

		private void Event_OnEndLoginFlow( bool isSuccess, bool isChanged )
		{
			m_loginEnds++;
		}

		/// <summary>Ends the scene and what it left in the shared state, so that another can start.</summary>
		public void Clear()
		{
			EventDispatch.GenerateEvent( "OnGameReset" );
			EngineLoop.Clear();
			SocialPlatform.m_inst = null;
			MenuFlow.ResetFlow();
			GuiTrigger.ButtonBlockOff( GuiTrigger.eButtonBlockMode.Login );
			GuiTrigger.ButtonBlockOff( GuiTrigger.eButtonBlockMode.Error );
			TimeScaler.SystemScale = 1.0f;
		}

		public void Dispose()
		{
			EventDispatch.UnregisterInterest( "OnEndLoginFlow", this );
			Clear();
			m_server.Dispose();
		}

		public void Run( string command )
		{
			m_commands.Run( command );
		}

		/// <summary>Runs frames until the condition holds (for at most ten seconds of requests), then a few more.</summary>
		public void RunUntil( Func<bool> done )
		{
			ServerStandIn.RunUntil( done );
			Run( "frames 5" );
		}

		/// <summary>Maps the guest to a messenger account, as a friends page asks, and waits for its friends.</summary>
		public void MapGuest()
		{
			int ends = m_loginEnds;
			SocialPlatform.LoginUpgradeGuest( false );
			RunUntil( () => m_loginEnds > ends && SocialPlatform.Friends.Count > 0 );
		}

		public static GameObject Find( string path )
		{
			return SceneBuilder.FindPath( path );
		}

		public static bool IsActive( string path )
		{
			GameObject found = Find( path );
			return found != null && found.activeInHierarchy;
		}

		/// <summary>The text of the label (or system-font label) of the object.</summary>
		public static string Text( string path )
		{
			GameObject found = Find( path );
			UISysFontSetting sysFont = found.GetComponent<UISysFontSetting>();
			return sysFont != null ? sysFont.text : found.GetComponent<UILabel>().text;
		}

		/// <summary>The text of the message popup, or null when it is not up.</summary>
		public static string PopupText()
		{
			return IsActive( "Dialogs/MessagePopup" ) ? Text( "Dialogs/MessagePopup/m_messageLabel" ) : null;
		}

		/// <summary>The names of the list's rows that show, in their order.</summary>
		public static string[] Rows( string list, string label )
		{
			return Find( list ).GetComponentsInChildren<Transform>().Where( row => row.parent == Find( list ).transform && row.Find( label ) != null )
				.Select( row => Text( list + "/" + row.name + "/" + label ) ).ToArray();
		}
	}
}
