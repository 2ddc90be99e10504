/// <summary>
/// The hints that the loading screen and the game over screen show: each hint text may begin with
/// the name of its picture in brackets, "[sprite]text".
/// </summary>
public class LoadingScreenHints
{
	/// <summary>
	/// The hint's text without its picture's name, and the picture's sprite name (empty for a hint
	/// that names none).
	/// </summary>
	public static void GetHintIconLabel(string hintText, out string label, out string spriteName)
	{
		label = hintText ?? string.Empty;
		spriteName = string.Empty;
		int end = label.IndexOf(']');
		if (label.StartsWith("[") && end > 0)
		{
			spriteName = label.Substring(1, end - 1);
			label = label.Substring(end + 1).TrimStart();
		}
	}
}
