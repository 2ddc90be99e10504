namespace Belletra
{
	/// <summary>
	/// One table's entry in the directory of the packed database: its byte range.
	/// </summary>
	public class DbPackFileInfo
	{
		public DbPackFileInfo(int offset, int size)
		{
			this.offset = offset;
			this.end = offset + size;
		}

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
