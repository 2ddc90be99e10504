/*
 * Checks the timeline share dialog end to end. SignIn writes a member description into the data
 * folder, builds the share scene, logs in through SocialPlatform, sends CallDialog to Share and
 * clicks OK, running frames between steps. The tests then read the popup label and
 * Timeline.Instance's IsFinish and IsSuccess. Dispose clears the loop and nulls
 * SocialPlatform.m_inst so the next test logs in again.
 */
using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The timeline share dialog, with the platform signed in to the SDK stand-in as the member that
	/// the data folder's HSPGuest.txt names.
	/// </summary>
	public class TimelineTests : IDisposable
	{
		/// <summary>
		/// Entries with ':' set a field to other objects or a value, here wiring each popup button
		/// to call its trigger method on MessagePopup.
		/// </summary>
		private static readonly string[] ShareScene =
		{
			"Global State=LanguageStrings", "Platform=PlugInController,MenuLoginManager", "!Platform/m_loginPage", "Share=Timeline",
			"Dialogs=DialogStack", "!Dialogs/MessagePopup=GuiTrigger,PopupMessage", "Dialogs/MessagePopup/m_messageLabel=UILabel",
			"Dialogs/MessagePopup/m_okButton=UIButtonMessage", "Dialogs/MessagePopup/m_closeButton=UIButtonMessage",
			"Dialogs/MessagePopup:m_OkButton=Dialogs/MessagePopup/m_okButton", "Dialogs/MessagePopup:m_CloseButton=Dialogs/MessagePopup/m_closeButton",
			"Dialogs/MessagePopup/m_okButton:target=Dialogs/MessagePopup", "Dialogs/MessagePopup/m_okButton:functionName=Trigger_OkButton",
			"Dialogs/MessagePopup/m_closeButton:target=Dialogs/MessagePopup", "Dialogs/MessagePopup/m_closeButton:functionName=Trigger_CloseButton"
		};

		private readonly Commands m_commands = new Commands( TextWriter.Null );

		public void Dispose()
		{
			EngineLoop.Clear();
			SocialPlatform.m_inst = null;
		}

		private void SignIn( string member )
		{
			ServerStandIn.EmptyDataFolder( "GameTests-timeline" );
			// File.WriteAllText does not create folders, so the directory must exist first.
			Directory.CreateDirectory( Application.persistentDataPath );
			// The member text is key=value lines, one per line.
			File.WriteAllText( Path.Combine( Application.persistentDataPath, "HSPGuest.txt" ), member );
			SceneBuilder.Build( ShareScene );
			EngineLoop.RunFrame();
			SocialPlatform.Login();
			// Frames let the login finish before the dialog is asked for.
			EngineLoop.RunFrames( 5 );
			m_commands.Run( "send Share CallDialog DIALOG_FRIEND_MESSAGE_CONFIRM_SHARE_SCORE_BODY HighScore 1234" );
			EngineLoop.RunFrames( 15 );
			m_commands.Run( "click Dialogs/MessagePopup/m_okButton" );
			// Frames let the OK click's outcome reach the popup label before the test reads it.
			EngineLoop.RunFrames( 30 );
		}

		private static string Message()
		{
			return SceneBuilder.FindPath( "Dialogs/MessagePopup/m_messageLabel" ).GetComponent<UILabel>().text;
		}

		[Fact]
		public void GuestIsAskedToUpgradeAndSharesNothing()
		{
			// authorized=false and an empty mid make this the guest case.
			SignIn( "memberNo=10000001\nnickname=Guest\nauthorized=false\nmid=\ntimeline=false\n" );
			// The guest's OK asks for the upgrade and keeps the question up.
			Assert.Equal( LanguageStrings.First.GetString( "DIALOG_FRIEND_MESSAGE_CONFIRM_SHARE_SCORE_BODY" ), Message() );
			Assert.False( Timeline.Instance.IsFinish );
			m_commands.Run( "click Dialogs/MessagePopup/m_closeButton" );
			EngineLoop.RunFrames( 30 );
			Assert.True( Timeline.Instance.IsFinish );
			Assert.False( Timeline.Instance.IsSuccess );
		}

		[Theory]
		[InlineData( "true", "DIALOG_SUCCESS_TIMELINE_BODY", true )]
		[InlineData( "false", "ERROR_NETWORK", false )]
		public void MemberSharesAndSeesTheOutcome( string allowsPosts, string message, bool success )
		{
			// Only the timeline flag differs between the two cases, and it decides whether the
			// success body or the network error is shown.
			SignIn( "memberNo=10000002\nnickname=Member\nauthorized=true\nmid=u0123456789abcdef0123456789abcdef\ntimeline=" + allowsPosts + "\n" );
			Assert.Equal( LanguageStrings.First.GetString( message ), Message() );
			Assert.False( Timeline.Instance.IsFinish );
			// This second OK closes the outcome message, and only then does Timeline report
			// finished.
			m_commands.Run( "click Dialogs/MessagePopup/m_okButton" );
			EngineLoop.RunFrames( 30 );
			Assert.True( Timeline.Instance.IsFinish );
			Assert.Equal( success, Timeline.Instance.IsSuccess );
		}
	}
}
