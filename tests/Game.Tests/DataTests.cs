/*
 * Runs the data loaders for app parameters, the update list, the database and message strings
 * against a ServerStandIn that serves files under ServedFolder. The constructor empties the data
 * folder, creates the four managers and resets every stored version, so version 1 counts as newer
 * in each test. A test names the server file for a key through SetServerFile, starts a load, and
 * drives frames with RunUntil until the loader reports it has loaded. It then checks the failed
 * flag and the values the loader answers. Tests that need a broken file first write it into
 * ServedFolder.
 */
using System;
using System.IO;
using Belletra;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The data jobs against the file server stand-in, hosted in this process on the data copied
	/// beside the tests. The services are made in the order BelletraComponents.Start makes them.
	/// </summary>
	public class DataTests : IDisposable
	{
		/// <summary>
		/// The field initializer starts the server before the constructor body runs, and Dispose
		/// stops it.
		/// </summary>
		private readonly ServerStandIn m_server = new ServerStandIn();

		/// <summary>
		/// The empty, short and date-less files that tests create are written here beside the
		/// served data.
		/// </summary>
		private static readonly string ServedFolder = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "data", "file", "Common" );

		public DataTests()
		{
			ServerStandIn.EmptyDataFolder( "GameDataTests" );
			CsvManager.Create();
			DbManager.Create();
			FileVersionManager.Create();
			FileUpdateManager.Create();
			// After this reset, the version 1 that SetServerFile gives always counts as an update.
			FileVersionManager.Instance.ResetAllVersion();
		}

		public void Dispose()
		{
			EngineLoop.Clear();
			m_server.Dispose();
		}

		private static void RunUntil( Func<bool> done )
		{
			// done() is checked again afterwards, so a wait that ends without the condition fails
			// the test at this point.
			ServerStandIn.RunUntil( done );
			Assert.True( done() );
		}

		/// <summary>Names the file that the update list gives for a key, as the update list would.</summary>
		private static void SetServerFile( string key, string serverName )
		{
			FileVersionManager.Instance.GetInfo( key ).SetNewVersion( 1, serverName );
		}

		[Fact]
		public void AppParametersComeFromTheFileServer()
		{
			CsvAppParam appParam = CsvManager.Instance.GetAppParam();
			SetServerFile( Constants.FILE_APP_PARAM, "appparam_00000001.bytes" );
			appParam.Load();
			RunUntil( () => appParam.IsLoaded );
			Assert.False( appParam.isFailed );
			Assert.Equal( "undefined", NetBase.undefinedComparer );
			// A successful load sets these static values from the served parameters.
			Assert.Equal( "database_dev.bytes", ServerParam.databaseDefaultFileName );

			// A missing file still reaches IsLoaded, so the test tells success from failure
			// through isFailed alone.
			SetServerFile( Constants.FILE_APP_PARAM, "appparam_missing.bytes" );
			appParam.Load();
			RunUntil( () => appParam.IsLoaded );
			Assert.True( appParam.isFailed );

			// An empty file is loaded and failed too.
			File.WriteAllBytes( Path.Combine( ServedFolder, "AppParam", "appparam_empty.bytes" ), new byte[0] );
			SetServerFile( Constants.FILE_APP_PARAM, "appparam_empty.bytes" );
			appParam.Load();
			RunUntil( () => appParam.IsLoaded );
			Assert.True( appParam.isFailed );
		}

		[Fact]
		public void FileUpdateFetchesOnlyNewerFiles()
		{
			// The message file loads into LanguageStrings, so a LanguageStrings object must exist
			// first.
			SceneBuilder.Build( new[] { "Global State=LanguageStrings" } );
			FileUpdateManager manager = FileUpdateManager.Instance;
			// What MenuLoadRequiredData does with the update list version the login reports.
			SetServerFile( Constants.FILE_UPDATE_LIST, "updatelist_00000001.bytes" );
			manager.BeginUpdateList();
			// The manager does not advance on its own, so each polled frame calls Update by hand.
			RunUntil( () => { manager.Update(); return manager.isFinished; } );
			Assert.True( manager.isCompleted );
			// And with the versions the list gives the data files.
			string[,] files = { { Constants.FILE_APP_PARAM, "appparam.bytes" }, { Constants.FILE_DATABASE, "database.bytes" }, { Constants.FILE_MESSAGE, "message_common.bytes" } };
			// Each row pairs a version key with its name in the update list. Version and server
			// file name are copied from the list entry.
			for ( int i = 0; i < files.GetLength( 0 ); ++i )
			{
				CsvFileUpdateInfo listed = CsvManager.Instance.GetFileUpdateInfo( files[i, 1] );
				FileVersionManager.Instance.GetInfo( files[i, 0] ).SetNewVersion( listed.Version, listed.ServerFileName );
			}
			manager.BeginOther();
			RunUntil( () => { manager.Update(); return manager.isFinished; } );
			Assert.True( manager.isCompleted );
			Assert.Equal( 1, FileVersionManager.Instance.GetInfo( Constants.FILE_DATABASE ).currentVersion );
			Assert.Equal( 1.5f, DbManager.Instance.GetDbCtrGame().GetDbGameInfo().ForwardAttackRecoveryTime );
			Assert.Equal( "Stage {0}", LanguageStrings.First.GetString( "STAGE_MORE" ) );

			// Nothing newer: both runs finish with no frame, so with no download.
			manager.BeginUpdateList();
			// BeginUpdateList completes after a single Update. BeginOther is given one Update per
			// listed file, three here, and completes without RunUntil driving frames.
			manager.Update();
			Assert.True( manager.isCompleted );
			manager.BeginOther();
			for ( int i = 0; i < files.GetLength( 0 ); ++i )
			{
				manager.Update();
			}
			Assert.True( manager.isCompleted );
		}

		[Fact]
		public void DatabaseTablesAnswerLookUps()
		{
			DbManager db = DbManager.Instance;
			SetServerFile( Constants.FILE_DATABASE, "database_00000001.bytes" );
			// ReDownload fetches the file that SetServerFile named for the database key.
			db.ReDownload();
			RunUntil( () => db.IsLoaded );
			Assert.False( db.IsFailed );
			Assert.Equal( 5, db.GetDbCharacterMaxLevel( Constants.MakeId( 30, 0 ) ) );
			Assert.Equal( 3, db.GetDbCtrCharacterLevel().GetDbCharacterMaxLevelByIndex( 1 ) );
			Assert.Equal( 1704067200, db.GetDbCtrCharacter().GetDbCharacterInfoByIndex( 1 ).openDate );
			Assert.Equal( 1.5f, db.GetDbCtrGame().GetDbGameInfo().ForwardAttackRecoveryTime );
			Assert.Equal( 2, db.GetDbCtrRoadPattern().GetDbRoadPatternInfoById( 1 ).mm );
			Assert.Equal( 1, db.GetDbCtrAbility().GetDbAbilityInfoByIndex( 1 ).paramType );
			Assert.Equal( 20, db.GetDbCtrAbilityLevel().GetDbAbilityLevelInfoByIndex( 2, 2 ).contentMaximum );
			Assert.Equal( 200, db.GetDbCtrDailyMission().GetDbDailyMissionInfoById( 1001 ).needs );
			Assert.Equal( 800002, db.GetDbCtrItem().GetDbItemInfoById( 120002 ).abilityId );
			Assert.Equal( "Rings", db.GetDbCtrReductionDevice().GetInfo( 1 ).name );
			Assert.Equal( 30, db.GetDbCtrSpringRings().GetDbSpringRingInfo( 3 ).count );
			Assert.Equal( 10, db.GetDbCtrStageChange().GetDbStageChange( 12 ).GetTable( 3 ) );
		}

		[Fact]
		public void StringsAreLookedUpInAnyCase()
		{
			SceneBuilder.Build( new[] { "Global State=LanguageStrings" } );
			LanguageStrings strings = LanguageStrings.First;
			// This string is available from the built-in table before any file comes from the
			// server.
			Assert.Equal( "The server is under maintenance.", strings.GetString( "Maintenance" ) );
			SetServerFile( Constants.FILE_MESSAGE, "message_common_00000001.bytes" );
			strings.ReloadStringFileFromServer();
			RunUntil( () => strings.IsLoaded );
			Assert.False( strings.IsFailed );
			Assert.Equal( "Rings", strings.GetString( "results_rings" ) );
			// An unknown ID returns a placeholder that begins with the ID and its CRC; the call
			// neither throws nor returns null.
			Assert.StartsWith( "Unknown string ID: NO_SUCH_TEXT (CRC ", strings.GetString( "NO_SUCH_TEXT" ) );
		}

		[Fact]
		public void DatabaseCutShortFails()
		{
			byte[] pack = File.ReadAllBytes( Path.Combine( ServedFolder, "Database", "database_00000001.bytes" ) );
			// Dropping the last three bytes is enough for the database load to end with IsFailed
			// set.
			Array.Resize( ref pack, pack.Length - 3 );
			File.WriteAllBytes( Path.Combine( ServedFolder, "Database", "database_short.bytes" ), pack );
			SetServerFile( Constants.FILE_DATABASE, "database_short.bytes" );
			DbManager.Instance.ReDownload();
			RunUntil( () => DbManager.Instance.IsLoaded );
			Assert.True( DbManager.Instance.IsFailed );
		}

		[Fact]
		public void UpdateListWithoutItsDateColumnHoldsNothing()
		{
			// The file has a header row, key,servername,version, with no date column, and one row
			// for database.bytes. After loading, that row is not found.
			File.WriteAllText( Path.Combine( ServedFolder, "Other", "updatelist_nodate.bytes" ), "key,servername,version\ndatabase.bytes,database_00000001.bytes,1\n" );
			SetServerFile( Constants.FILE_UPDATE_LIST, "updatelist_nodate.bytes" );
			CsvManager.Instance.LoadFileUpdate();
			RunUntil( () => CsvManager.Instance.IsLoadedFileUpdate() );
			Assert.False( CsvManager.Instance.IsExistFileUpdateInfo( "database.bytes" ) );
		}
	}
}
