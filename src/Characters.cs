/// <summary>
/// The playable characters, by the index of their ids (type 30: the first is 300000), with the
/// sprite of each one's unlock token.
/// </summary>
public class Characters
{
	public enum Type
	{
		Sonic,
		Tails,
		Amy,
		Knuckles,
		Shadow,
		Blaze,
		Silver,
		End,
	}

	/// <summary>
	/// The sprite of each character's unlock token, by its type.
	/// </summary>
	public static readonly string[] PrizeIcons = new string[]
	{
		"ui_token_sonic",
		"ui_token_tails",
		"ui_token_amy",
		"ui_token_knuckles",
		"ui_token_shadow",
		"ui_token_blaze",
		"ui_token_silver",
	};

	/// <summary>
	/// Whether the player's state has the character owned.
	/// </summary>
	public static bool IsCharacterUnlocked(Type character)
	{
		return Belletra.DataMediator.GetOwnCharacterIsUnlockedByIndex((int)character);
	}
}
