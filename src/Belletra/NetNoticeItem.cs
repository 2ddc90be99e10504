namespace Belletra
{
	/// <summary>
	/// A notice from the server: its id and its text, the period it is shown in (server times in
	/// seconds since 1970), its order among the others, and how often it is shown again.
	/// </summary>
	public class NetNoticeItem
	{
		public enum DisplayType
		{
			None		= 0,	// never shown by itself
			EveryDay	= 1,	// shown again each day
			Once		= 2,	// shown once
		}

		public int Id { get; set; }
		public string Message { get; set; }
		public int ImageId { get; set; }			// the notice's picture (an art id), 0 for none
		public long Start { get; set; }
		public long End { get; set; }
		public int Priority { get; set; }			// smaller comes first
		public DisplayType Display { get; set; }

		public bool IsEveryDay()
		{
			return Display == DisplayType.EveryDay;
		}

		public bool IsOnce()
		{
			return Display == DisplayType.Once;
		}
	}
}
