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
	/// The current character, held as its index (its id less the type part).
	/// </summary>
	public static Characters.Type CurrentCharacter
	{
		get { return (Characters.Type)s_currentCharacterIndex; }
		set { s_currentCharacterIndex = (int)value; }
	}

	/// <summary>
	/// The server names the character by its id: type 30 and the character's index.
	/// </summary>
	public static void SetCurrentCharacterId(int id)
	{
		s_currentCharacterIndex = Constants.GetIdIndex(id);
	}

	/// <summary>
	/// The character's name, named as its id (type 30 and its index) is.
	/// </summary>
	public static string GetCharacterName(Characters.Type character)
	{
		return DataMediator.GetNameById(Constants.MakeId(Constants.ItemType.characters, (int)character));
	}

	/// <summary>
	/// The character as the player's state holds it; a state with id 0 for one it does not list.
	/// </summary>
	public static ServerCharacterState GetCharacterState(Characters.Type character)
	{
		return ServerInterface.PlayerState.CharacterState(character);
	}

	/// <summary>
	/// Reads the current character's row from the database; null when the data lacks it.
	/// </summary>
	public void Load()
	{
		m_characterInfo = DbManager.Instance.GetDbCtrCharacter().GetDbCharacterInfoByIndex(s_currentCharacterIndex);
	}
}
