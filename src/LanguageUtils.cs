/// <summary>
/// Numbers written for the player. The string loader asks it to drop its number format after the
/// strings are reloaded; no number is formatted here, so there is no format to drop.
/// </summary>
public class LanguageUtils
{
	public static void ClearNumberFormatter()
	{
	}
}
