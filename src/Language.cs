using System.Globalization;

/// <summary>
/// The player's language, taken from the device's, and the extension that names the art made
/// for it.
/// </summary>
public class Language
{
	public enum ID
	{
		English,
		Japanese,
		Spanish
	}

	public static ID GetLanguage()
	{
		switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
		{
		case "ja": return ID.Japanese;
		case "es": return ID.Spanish;
		default:   return ID.English;
		}
	}

	/// <summary>
	/// EN, JP or ES, as the art's names end.
	/// </summary>
	public static string GetExtension()
	{
		switch (GetLanguage())
		{
		case ID.Japanese: return "JP";
		case ID.Spanish:  return "ES";
		default:          return "EN";
		}
	}
}
