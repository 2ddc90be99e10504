namespace Belletra
{
	/// <summary>
	/// One table's entry in the directory of the packed database: its name and its byte range.
	/// </summary>
	public class DbPackFileInfo
	{
		public DbPackFileInfo(string name, int offset, int size)
		{
			this.name = name;
			this.offset = offset;
			this.end = offset + size;
		}

		public string name { get; private set; }

		/// <summary>
		/// The table's first byte.
		/// </summary>
		public int offset { get; private set; }

		/// <summary>
		/// The byte after the table's last one.
		/// </summary>
		public int end { get; private set; }
	}
}
