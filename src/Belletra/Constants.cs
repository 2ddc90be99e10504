namespace Belletra
{
	/// <summary>
	/// Values the game's parts share.
	/// </summary>
	public class Constants
	{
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
