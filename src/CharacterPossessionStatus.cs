/// <summary>
/// Whether the player has a character, by the number the server gives it.
/// </summary>
public enum CharacterPossessionStatus
{
	Locked	= 0,	// to be unlocked with tokens or red star rings
	Owned	= 1,
}
