/*
 * Builds a scene where TutorialSystem holds the popup and a SonicController, and two
 * GameTutorialPopupTrigger objects call Show on the popup when sent Trigger: Jump with a Jump
 * control limit, Rings with a 1.5 second wait. Tests drive triggers, frames and keys through
 * Commands and check the popup's activeSelf, its label, Time.timeScale and which controls the
 * controller allows. Dispose clears the loop and resets TimeScaler.Scale, so a test that leaves
 * the game paused does not stop time for the next one.
 */
using System;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The in-game tutorial popup as the README builds it: two triggers hand it to TutorialSystem, the
	/// runner's controller (SonicController) takes the arrow keys.
	/// </summary>
	public class GameTutorialPopupTests : IDisposable
	{
		private static readonly string[] PopupScene =
		{
			"Global State=LanguageStrings", "Tutorial=TutorialSystem", "Sonic=SonicController", "!Popup=GuiTrigger,GameTutorialPopup",
			"Popup/Label=UILabel", "Popup:m_label=Popup/Label", "Popup/Root=UIButtonMessage", "Popup:m_root=Popup/Root",
			"Popup/Root:target=Popup", "Popup/Root:functionName=Hide", "Tutorial:m_popup=Popup", "Tutorial:m_controller=Sonic",
			"Jump=GameTutorialPopupTrigger,UIButtonMessage", "Jump:m_popupTextID=TUTORIAL_GAME_JUMP", "Jump:m_controlLimit=Jump",
			"Jump:target=Popup", "Jump:functionName=Show", "Rings=GameTutorialPopupTrigger,UIButtonMessage",
			"Rings:m_popupTextID=TUTORIAL_GAME_RINGS", "Rings:m_waitSecond=1.5", "Rings:target=Popup", "Rings:functionName=Show"
		};

		private readonly Commands m_commands = new Commands( TextWriter.Null );

		public GameTutorialPopupTests()
		{
			// A data folder with language strings lets the TUTORIAL_GAME text IDs resolve to the
			// texts asserted below.
			ServerStandIn.DataFolderWithStrings( "GameTests-popup" );
			SceneBuilder.Build( PopupScene );
			EngineLoop.RunFrame();
		}

		public void Dispose()
		{
			EngineLoop.Clear();
			TimeScaler.Scale = 1.0f;
		}

		private static bool Shown()
		{
			// activeSelf is used, so only the popup's own flag counts, whatever its parents are
			// doing.
			return SceneBuilder.FindPath( "Popup" ).activeSelf;
		}

		[Fact]
		public void ATimedPopupShowsItsTextPausesTheGameAndClosesWhenItsTimeIsUp()
		{
			m_commands.Run( "send Rings Trigger" );
			Assert.True( Shown() );
			Assert.Equal( "Collect rings as you run.", SceneBuilder.FindPath( "Popup/Label" ).GetComponent<UILabel>().text );
			// The popup pauses the game while it is shown.
			Assert.Equal( 0f, Time.timeScale );

			m_commands.Run( "frames 30" );
			Assert.True( Shown() );
			// With the 1.5 second wait, the popup is still up after 30 frames and gone after 60,
			// and time runs again.
			m_commands.Run( "frames 30" );
			Assert.False( Shown() );
			Assert.Equal( 1f, Time.timeScale );
		}

		[Fact]
		public void AControlPopupWaitsForItsControlAndTheOtherControlsAreLimited()
		{
			m_commands.Run( "send Jump Trigger" );
			m_commands.Run( "frames 90" );
			// Left arrow while the Jump popup waits: the popup stays and the left control is
			// refused.
			m_commands.Run( "key LeftArrow" );
			m_commands.Run( "frames 10" );
			Assert.True( Shown() );
			SonicController sonic = SceneBuilder.FindPath( "Sonic" ).GetComponent<SonicController>();
			Assert.False( sonic.isControl( SonicController.Type.Left ) );

			// The up arrow is the popup's own control, so it closes the popup and restores time.
			m_commands.Run( "key UpArrow" );
			m_commands.Run( "frames 10" );
			Assert.False( Shown() );
			Assert.Equal( 1f, Time.timeScale );
			m_commands.Run( "key LeftArrow" );
			// Once the popup is closed, the left control works again.
			Assert.True( sonic.isControl( SonicController.Type.Left ) );
		}

		[Fact]
		public void APopupTriggeredWhileThePreviousOneStillHidesClosesByItsTimer()
		{
			// The up arrow comes while the jump popup still slides in; the next trigger comes while it slides out.
			m_commands.Run( "send Jump Trigger" );
			m_commands.Run( "key UpArrow" );
			// Sent while Jump's popup is still hiding; the label takes the Rings text, and the
			// popup then closes on its own timer within 60 frames.
			m_commands.Run( "send Rings Trigger" );
			Assert.Equal( "Collect rings as you run.", SceneBuilder.FindPath( "Popup/Label" ).GetComponent<UILabel>().text );
			m_commands.Run( "frames 60" );
			Assert.False( Shown() );
			Assert.Equal( 1f, Time.timeScale );
		}

		[Fact]
		public void ASuspendedGameClosesThePopupAndRunsTimeAgain()
		{
			m_commands.Run( "send Jump Trigger" );
			m_commands.Run( "frames 10" );
			// A suspended game closes a waiting control popup and sets time running again without
			// the jump key.
			EventDispatch.GenerateEvent( "OnGameSuspended" );
			m_commands.Run( "frames 10" );
			Assert.False( Shown() );
			Assert.Equal( 1f, Time.timeScale );
		}
	}
}
