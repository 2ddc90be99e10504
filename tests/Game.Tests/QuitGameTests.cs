using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The quit dialog as the README builds it: Escape opens it over a page once its manager is ready.
	/// </summary>
	public class QuitGameTests : IDisposable
	{
		private readonly Commands m_commands = new Commands( TextWriter.Null );

		public QuitGameTests()
		{
			SceneBuilder.Build( new[]
			{
				"Home=GuiTrigger", "Home/Play=UIButtonMessage", "Home/Play:target=Home", "Home/Play:functionName=Show",
				"Quit=MenuQuitGameManager", "!Quit/Dialog=GuiTrigger,MenuQuitGame", "Quit:m_dialog=Quit/Dialog",
				"Quit/Dialog/Ok=UIButtonMessage", "Quit/Dialog/Ok:target=Quit/Dialog", "Quit/Dialog/Ok:functionName=Trigger_OkButton",
				"Quit/Dialog/Close=UIButtonMessage", "Quit/Dialog/Close:target=Quit/Dialog", "Quit/Dialog/Close:functionName=Trigger_CloseButton"
			} );
			EngineLoop.RunFrame();
		}

		public void Dispose()
		{
			EngineLoop.Clear();
		}

		private static bool Shown()
		{
			return SceneBuilder.FindPath( "Quit/Dialog" ).activeSelf;
		}

		[Fact]
		public void EscapeOpensTheDialogOnceReadyWhichBlocksThePageAndStopsTimeUntilClosed()
		{
			m_commands.Run( "key Escape" );
			Assert.False( Shown() );

			MenuQuitGameManager.Instance.IsReady = true;
			m_commands.Run( "key Escape" );
			m_commands.Run( "frames 10" );
			Assert.True( Shown() );
			Assert.Equal( 0f, Time.timeScale );
			Assert.False( SceneBuilder.FindPath( "Home/Play" ).GetComponent<UIButtonMessage>().enabled );

			m_commands.Run( "click Quit/Dialog/Close" );
			m_commands.Run( "frames 10" );
			Assert.False( Shown() );
			Assert.Equal( 1f, Time.timeScale );
			Assert.True( SceneBuilder.FindPath( "Home/Play" ).GetComponent<UIButtonMessage>().enabled );

			m_commands.Run( "key Escape" );
			m_commands.Run( "frames 10" );
			Assert.False( m_commands.Run( "click Quit/Dialog/Ok" ) );
		}
	}
}
