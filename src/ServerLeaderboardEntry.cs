/// <summary>
/// One player's line in a ranking.
/// </summary>
public class ServerLeaderboardEntry
{
}
