namespace Belletra
{
	/// <summary>
	/// A notice from the server: its id and its text.
	/// </summary>
	public class NetNoticeItem
	{
		public int Id { get; set; }
		public string Message { get; set; }
	}
}
