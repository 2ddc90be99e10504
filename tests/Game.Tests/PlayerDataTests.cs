using System.IO;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The player's stored data: what Save writes comes back through Load, common values shadow game
	/// values, and the boot menu's Reset Player Data forgets both.
	/// </summary>
	public class PlayerDataTests : System.IDisposable
	{
		private ActiveProperties m_loaded;

		public PlayerDataTests()
		{
			Application.persistentDataPath = Path.Combine( Path.GetTempPath(), "GameTests" );
			EventDispatch.RegisterInterest( "OnGameDataLoaded", this );
		}

		public void Dispose()
		{
			EventDispatch.UnregisterInterest( "OnGameDataLoaded", this );
			EngineLoop.Clear();
		}

		private void Event_OnGameDataLoaded( ActiveProperties activeProperties )
		{
			m_loaded = activeProperties;
		}

		[Fact]
		public void SavedValuesLoadBackAndResetForgetsThem()
		{
			PropertyStore.Store<int>( "Score", 120 );
			PropertyStore.Store<string>( "Talk", "game" );
			PropertyStore.StoreCommon<string>( "Talk", "common" );
			PropertyStore.Save();
			PropertyStore.Load();
			Assert.Equal( 120, m_loaded.GetInt( "Score" ) );
			Assert.Equal( "common", m_loaded.GetString( "Talk" ) );
			Assert.Equal( 0, m_loaded.GetInt( "Missing" ) );
			Assert.False( m_loaded.DoesPropertyExist( "Missing" ) );

			SceneBuilder.Build( TestBootTests.BootScene );
			EngineLoop.RunFrame();
			new Commands( TextWriter.Null ).Run( "press Reset Player Data" );
			PropertyStore.Load();
			Assert.False( m_loaded.DoesPropertyExist( "Score" ) );
			Assert.False( m_loaded.DoesPropertyExist( "Talk" ) );
		}
	}
}
