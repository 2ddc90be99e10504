using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// A label that shows a string of the table on the "Global State" object, as the README starts it.
	/// </summary>
	public class LocalisedStringTests : System.IDisposable
	{
		public LocalisedStringTests()
		{
			SceneBuilder.Build( new[] { "Global State=LanguageStrings", "Title=UILabel,LocalisedStringStatic", "Title:m_stringId=Maintenance" } );
			EngineLoop.RunFrame();
		}

		public void Dispose()
		{
			EngineLoop.Clear();
		}

		[Fact]
		public void StaticLabelShowsItsStringFromTheFirstUpdateUntilRefreshed()
		{
			GameObject title = SceneBuilder.FindPath( "Title" );
			UILabel label = title.GetComponent<UILabel>();
			Assert.Equal( "The server is under maintenance.", label.text );

			label.text = "changed";
			EngineLoop.RunFrames( 2 );
			Assert.Equal( "changed", label.text );
			title.GetComponent<LocalisedStringStatic>().UpdateGuiText();
			Assert.Equal( "The server is under maintenance.", label.text );
		}
	}
}
