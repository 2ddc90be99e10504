using System.Globalization;

/// <summary>
/// Numbers written for the player: digits grouped in thousands, in the format of the device's
/// language, made once and made again after the strings are reloaded.
/// </summary>
public class LanguageUtils
{
	private static NumberFormatInfo s_numberFormatter = null;

	public static string FormatNumber(long number)
	{
		if (s_numberFormatter == null)
		{
			s_numberFormatter = CultureInfo.CurrentCulture.NumberFormat;
		}
		return number.ToString("N0", s_numberFormatter);
	}

	public static void ClearNumberFormatter()
	{
		s_numberFormatter = null;
	}
}
