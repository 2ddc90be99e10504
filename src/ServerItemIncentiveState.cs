/// <summary>
/// A reward for inviting friends.
/// </summary>
public class ServerItemIncentiveState
{
}
