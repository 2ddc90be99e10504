/// <summary>
/// The reward for one rank of a ranking.
/// </summary>
public class ServerRankingItemState
{
	public int m_rank;
	public int m_itemId;
	public int m_num;
}
