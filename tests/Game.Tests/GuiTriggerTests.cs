/*
 * Checks how GuiTrigger's block modes and its per-page button switch decide whether a tap gets
 * through. The scene is built by SceneBuilder, and the clicks are run through Commands. The
 * constructor points the error dialog's home and reload callbacks at two counters and runs one
 * frame so the scene starts. The single test then turns block modes on and off and counts which
 * callbacks fire. Block modes are set through static calls on GuiTrigger, so Dispose turns both
 * off again.
 */
using System.IO;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// A menu page and the error dialog, each a GuiTrigger with one button, tapped through the
	/// Player's commands.
	/// </summary>
	public class GuiTriggerTests : System.IDisposable
	{
		/// <summary>
		/// Commands is given TextWriter.Null, so anything it writes is dropped.
		/// </summary>
		private readonly Commands m_commands = new Commands( TextWriter.Null );
		/// <summary>
		/// Home/Play sends Trigger_HomeButton to the Error object, so a tap on the Home page ends
		/// up in the dialog's homeBtnTrigger and is counted here.
		/// </summary>
		private int m_homeTaps;
		private int m_reloadTaps;

		public GuiTriggerTests()
		{
			// Error starts inactive (the "!" prefix) and its m_guiTrigger points at itself. Both
			// buttons target Error, so Home/Play reaches the dialog's handler even while the
			// dialog is hidden.
			SceneBuilder.Build( new[]
			{
				"Home=GuiTrigger", "Home/Play=UIButtonMessage", "Home/Play:target=Error", "Home/Play:functionName=Trigger_HomeButton",
				"!Error=GuiTrigger,ErrorDialogProperties", "Error:m_guiTrigger=Error",
				"Error/Reload=UIButtonMessage", "Error/Reload:target=Error", "Error/Reload:functionName=Trigger_ReloadButton"
			} );
			ErrorDialogProperties dialog = SceneBuilder.FindPath( "Error" ).GetComponent<ErrorDialogProperties>();
			dialog.homeBtnTrigger = () => ++m_homeTaps;
			dialog.reloadBtnTrigger = () => ++m_reloadTaps;
			// One frame lets the built components start before the first click.
			EngineLoop.RunFrame();
		}

		public void Dispose()
		{
			// The block modes outlive the test instance, so both are cleared here to keep them out
			// of later tests.
			GuiTrigger.ButtonBlockOff( GuiTrigger.eButtonBlockMode.Login );
			GuiTrigger.ButtonBlockOff( GuiTrigger.eButtonBlockMode.Error );
			EngineLoop.Clear();
		}

		[Fact]
		public void BlockModesHoldThePagesButtonsUntilAllAreOffButNotADialogShownOverThem()
		{
			// With no block mode on, the Home page's button goes through.
			m_commands.Run( "click Home/Play" );
			Assert.Equal( 1, m_homeTaps );

			GuiTrigger.ButtonBlockOn( GuiTrigger.eButtonBlockMode.Login );
			GuiTrigger.ButtonBlockOn( GuiTrigger.eButtonBlockMode.Error );
			GuiTrigger error = SceneBuilder.FindPath( "Error" ).GetComponent<GuiTrigger>();
			// Showing the dialog starts a transition, and a Reload tap during it is dropped. After
			// 10 frames the transition is over and Reload works even with both modes on, while
			// Home/Play stays blocked.
			error.Show( true );
			m_commands.Run( "click Error/Reload" );
			Assert.Equal( 0, m_reloadTaps );
			Assert.True( error.Transition );
			m_commands.Run( "frames 10" );
			Assert.False( error.Transition );
			m_commands.Run( "click Error/Reload" );
			m_commands.Run( "click Home/Play" );
			Assert.Equal( 1, m_reloadTaps );
			Assert.Equal( 1, m_homeTaps );

			// Turning off one of the two modes is not enough: Home/Play counts again only once
			// Login is off too.
			GuiTrigger.ButtonBlockOff( GuiTrigger.eButtonBlockMode.Error );
			m_commands.Run( "click Home/Play" );
			Assert.Equal( 1, m_homeTaps );
			GuiTrigger.ButtonBlockOff( GuiTrigger.eButtonBlockMode.Login );
			m_commands.Run( "click Home/Play" );
			Assert.Equal( 2, m_homeTaps );

			// SetActivePanelButtons(false) blocks the Home page's button by itself, with no block
			// mode on.
			SceneBuilder.FindPath( "Home" ).GetComponent<GuiTrigger>().SetActivePanelButtons( false );
			m_commands.Run( "click Home/Play" );
			Assert.Equal( 2, m_homeTaps );
		}
	}
}
