/// <summary>
/// A friend's chao that the player can rent.
/// </summary>
public class ServerChaoRentalState
{
}
