/*
 * Checks that ChaoPowerRank's star array, built partly from scene arguments, gets the expected
 * sprites after SetRank runs through the command runner.
 */
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Array fields given by the scene's arguments, as the project's components index them.
	/// </summary>
	public class SceneArgumentTests : System.IDisposable
	{
		public void Dispose()
		{
			EngineLoop.Clear();
		}

		[Fact]
		public void RankStarsComeFromTheArrayTheArgumentsGiveAndFill()
		{
			// Element 0 is Rank/First, and the empty [2] entry grows the array to three, so the
			// expected names show indices 1 and 2 filled with sprites named after the field.
			SceneBuilder.Build( new[] { "Rank=ChaoPowerRank", "Rank/First=UISprite", "Rank:m_spriteStar=Rank/First", "Rank:m_spriteStar[2]=" } );
			new Commands( System.IO.TextWriter.Null ).Run( "send Rank SetRank 2 Star" );

			string[] stars = SceneBuilder.FindPath( "Rank" ).GetComponentsInChildren<UISprite>().Select( s => s.name + " " + s.spriteName ).ToArray();
			Assert.Equal( new[] { "First icon_chaostar_00", "m_spriteStar[1] icon_chaostar_00", "m_spriteStar[2] icon_chaostar_01" }, stars );
		}
	}
}
