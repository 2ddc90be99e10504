/*
 * Constants and name tables for message resources; each ID constant's value equals the position of
 * its matching name in mFileNameTable or mLanguageNameTable.
 */
using Belletra;

public class MessageData
{
	public const int RESOURCE_ID_COMMON = 0;
	public const int RESOURCE_ID_INAPK  = 1;

	public const int LANGUAGE_ID_ENGLISH = 0;
	public const int LANGUAGE_ID_JAPAN   = 1;
	public const int LANGUAGE_ID_KOREA   = 2;

	public static string[] mFileNameTable =
	{
		"message_common",
		"message_inApk",
	};

	public static string[] mLanguageNameTable =
	{
		"english",
		"japan",
		"korea",
	};
}
