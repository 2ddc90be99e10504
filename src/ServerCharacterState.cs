/// <summary>
/// One character as the player holds it: its id (type 30 and the character's index) and level.
/// </summary>
public class ServerCharacterState
{
	public int Id { get; set; }
	public int Level { get; set; }
}
