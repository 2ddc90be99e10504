using System.IO;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TestServerScreenTests : System.IDisposable
	{
		public void Dispose()
		{
			EngineLoop.Clear();
		}

		[Fact]
		public void MovesBetweenSubViewsAndBackToTheBootMenu()
		{
			Application.persistentDataPath = Path.Combine( Path.GetTempPath(), "GameTests" );
			SceneBuilder.Build( TestBootTests.BootScene );
			EngineLoop.RunFrame();
			Commands commands = new Commands( TextWriter.Null );
			commands.Run( "press Test Server" );
			commands.Run( "press Spin" );
			Assert.Contains( "button \"Commit WoF\"", GUIScreen.Controls );
			commands.Run( "press Back" );
			Assert.Contains( "button \"Leaderboard\"", GUIScreen.Controls );
			commands.Run( "press Back" );
			Assert.True( SceneBuilder.FindPath( "TestBoot/mTestMain" ).activeSelf );
			Assert.False( SceneBuilder.FindPath( "TestBoot/mTestServer" ).activeSelf );
		}
	}
}
