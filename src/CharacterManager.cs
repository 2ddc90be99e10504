using Belletra;

/// <summary>
/// The character the player runs with, as the server has it selected, and that character's row in
/// the packed database once loaded.
/// </summary>
public class CharacterManager
{
	private static readonly CharacterManager s_singleton = new CharacterManager();
	private static int s_currentCharacterIndex = 0;

	private DbCharacterInfo m_characterInfo = null;

	public static CharacterManager Singleton
	{
		get { return s_singleton; }
	}

	/// <summary>
	/// The current character's index, its id less the type part.
	/// </summary>
	public static int CurrentCharacter
	{
		get { return s_currentCharacterIndex; }
	}

	/// <summary>
	/// The server names the character by its id: type 30 and the character's index.
	/// </summary>
	public static void SetCurrentCharacterId(int id)
	{
		s_currentCharacterIndex = Constants.GetIdIndex(id);
	}

	/// <summary>
	/// Reads the current character's row from the database; null when the data lacks it.
	/// </summary>
	public void Load()
	{
		m_characterInfo = DbManager.Instance.GetDbCtrCharacter().GetDbCharacterInfoByIndex(s_currentCharacterIndex);
	}
}
