namespace Belletra
{
	/// <summary>
	/// The game's environment: the size of the layout the GUI is made for, which CustomGUI scales to
	/// the screen.
	/// </summary>
	public class Env
	{
		public const float width  = 640f;
		public const float height = 1136f;
	}
}
