/*
 * Checks two data rules without building a scene. StringLoader.ParseBytesStrings accepts a table
 * only when its header count matches what it holds, and FileVersionInfo reports an update only for
 * a higher version and keeps the version it has taken in.
 */
using System;
using Belletra;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The rules the data jobs rest on: string tables and version comparison.
	/// </summary>
	public class DataRuleTests
	{
		/// <summary>A table of one entry, "ID" = "text", that claims to hold count entries.</summary>
		private static byte[] StringTable( int count )
		{
			// The table is 44 bytes: eight ints (32 bytes) copied as the header, followed by
			// "textID" in UTF-16 (12 bytes). Only the first int, the count, varies between calls.
			byte[] table = new byte[16 + 16 + 8 + 4];
			int[] head = { count, 0, 0, 0, 32, 8, 40, 4 };
			Buffer.BlockCopy( head, 0, table, 0, 32 );
			System.Text.Encoding.Unicode.GetBytes( "textID" ).CopyTo( table, 32 );
			return table;
		}

		[Fact]
		public void StringTableWithAWrongCountDoesNotLoad()
		{
			StringLoader loader = new StringLoader();
			Assert.True( loader.ParseBytesStrings( StringTable( 1 ), "good" ) );
			// The lookup uses "id" in lower case and still finds the entry.
			Assert.Equal( "text", loader.GetString( "id" ) );
			// A count of 0 is refused with a UnityException, and a count of 2 makes the parse run
			// past the 44 bytes and throw from the ArgumentException family.
			Assert.Throws<UnityException>( () => loader.ParseBytesStrings( StringTable( 0 ), "empty" ) );
			Assert.ThrowsAny<ArgumentException>( () => loader.ParseBytesStrings( StringTable( 2 ), "short" ) );
		}

		[Fact]
		public void OnlyAHigherVersionUpdatesAndTheNewOneIsKept()
		{
			// Keeps the stored version under a temporary folder of its own.
			Application.persistentDataPath = System.IO.Path.Combine( System.IO.Path.GetTempPath(), "GameVersionTests" );
			FileVersionInfo info = new FileVersionInfo( "versiontest", 0 );
			info.ResetCurrentVersion();
			info.SetNewVersion( 2, "file_00000002.bytes" );
			Assert.True( info.IsUpdate() );
			info.UpdateCurrentVersion();
			Assert.False( info.IsUpdate() );
			info.SetNewVersion( 1, "file_00000001.bytes" );
			Assert.False( info.IsUpdate() );
			// A fresh instance reads back 2, so UpdateCurrentVersion stored it and the lower new
			// version did not replace it.
			Assert.Equal( 2, new FileVersionInfo( "versiontest", 0 ).currentVersion );
		}
	}
}
