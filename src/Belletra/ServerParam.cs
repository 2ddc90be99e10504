/*
 * Static settings for the downloadable database: name prefixes per environment, the update-list
 * version, the default file name, and a DLC interval value held in seconds. The values are set
 * from outside through the setters and SetDlcEveryDefTime.
 */
using UnityEngine;

namespace Belletra
{
    public class ServerParam
    {
		static string mDatabasePrefixOpen     = "database";
		public static string databasePrefixOpen
		{
			set{ mDatabasePrefixOpen = value; }
		}

		static string mDatabasePrefixReview     = "database";
		public static string databasePrefixReview
		{
			set{ mDatabasePrefixReview = value; }
		}

		static string mDatabasePrefixDevelop    = "database";
		public static string databasePrefixDevelop
		{
			set{ mDatabasePrefixDevelop = value; }
		}

		/// <summary>
		/// Resolves to the develop prefix, so with the defaults databaseDefaultFileName is
		/// "database.bytes".
		/// </summary>
		public static string databaseNamePrefix
		{
			get
			{
				return mDatabasePrefixDevelop;
			}
		}

		static int mUpdateListVersionValue = 0;
		public static int updateListVersion
		{
		get{ return mUpdateListVersionValue; }
		set{ mUpdateListVersionValue = value; }
		}
		
		public static string databaseDefaultFileName
		{
			get{ return databaseNamePrefix + ".bytes"; }
		}
	
		static bool mUseVersionAboutBasicFile = true;
		public static bool useVersionAboutBasicFile
		{
			get{ return false; }
			set{ mUseVersionAboutBasicFile = value; }
		}


		static long mDlcEveryDefTime = 3600L;
		public static long dlcEveryDefTime
		{
			get{ return mDlcEveryDefTime; }
		}
		public static void SetDlcEveryDefTime( string v )
		{
			long result;
			// The input is read as hours and stored as seconds: "3" gives 10800. Text that does
			// not parse leaves the previous value, which is 3600 by default.
			if( long.TryParse( v, out result ) ) {
				mDlcEveryDefTime = result * 3600L;
			}
		}
    }
}
