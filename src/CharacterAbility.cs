using Belletra;

/// <summary>
/// The kind of a character's own bonus, as the database's rows of the character's first level
/// give it: the larger of its score bonus and its ring bonus.
/// </summary>
public class CharacterAbility
{
	public enum Type
	{
		ScoreBonus,
		RingBonus,
	}

	/// <summary>
	/// The string id of each kind's name, by the kind.
	/// </summary>
	public static readonly string[] AbilityNameStrings = new string[]
	{
		"CHARACTER_ABILITY_SCORE_BONUS",
		"CHARACTER_ABILITY_RING_BONUS",
	};

	/// <summary>
	/// A character the database lacks has the score bonus.
	/// </summary>
	public static Type GetAbilityForCharacter(Characters.Type character)
	{
		DbCharacterLevelInfo info = DbManager.Instance.GetDbCtrCharacterLevel().GetDbCharacterLevelInfoByIndex((int)character, 1);
		return (info != null && info.ringBonus > info.scoreBonus) ? Type.RingBonus : Type.ScoreBonus;
	}
}
