namespace Belletra
{
	/// <summary>
	/// The game's fixed names and numbers: the keys of the data files that the update list and the
	/// version store name, and the ids that join a type and an index.
	/// </summary>
	public class Constants
	{
		// Data files: the update list names each by this key plus ".bytes".
		public const string FILE_APP_PARAM      = "appparam";
		public const string FILE_UPDATE_LIST    = "updatelist";
		public const string FILE_DATABASE       = "database";
		public const string FILE_MESSAGE        = "message";
		public const string FILE_INSTALL_BASIC  = "install_basic";
		public const string FILE_INSTALL_UPDATE = "install_update";

		/// <summary>
		/// An id is its type times 10000 plus its index, so the ability of index 10 is 800010.
		/// </summary>
		public static int MakeId(int type, int index)
		{
			return type * 10000 + index;
		}

		public class Tutorial
		{
			/// <summary>
			/// The tutorials, by the id the server knows them by.
			/// </summary>
			public enum emId
			{
			}
		}
	}
}
