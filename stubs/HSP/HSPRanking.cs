// Stand-in for the social-platform SDK's HSPRanking: a ranking of the game, which holds no scores.
using System.Collections.Generic;

public class HSPRanking
{
	public enum HSPRankingPeriod
	{
		Total,
	}

	public const int RANK_SCOPE_ONLY_FRIENDS = 1;
	public const HSPRankingPeriod RANK_PERIOD_T_TOTAL = HSPRankingPeriod.Total;

	public interface HSPLoadRankingCB
	{
		void OnRankingLoad( HSPRanking ranking, HSPResult result );
	}

	public interface HSPLoadRankingsCB
	{
		void OnRankingsLoad( List<HSPRanking> rankings, int repFactor, HSPRankingPeriod repPeriod, HSPResult result );
	}

	public interface HSPQueryScoresByScopeCB
	{
		void OnScoresReceive( HSPScore myScore, List<HSPScore> scores, HSPResult result );
	}

	public interface HSPReportRankingCB
	{
		void OnRankingReport( HSPResult result );
	}

	public static void LoadRanking( int gameNo, int rankingFactor, HSPLoadRankingCB callback )
	{
		HSPCallbacks.Post( () => callback.OnRankingLoad( new HSPRanking(), HSPResult.Success ) );
	}

	/// <summary>Answers no scores, and no score of the member's own.</summary>
	public void QueryScoresByScope( int scope, HSPRankingPeriod period, int index, int count, HSPQueryScoresByScopeCB callback )
	{
		HSPCallbacks.Post( () => callback.OnScoresReceive( null, new List<HSPScore>(), HSPResult.Success ) );
	}
}
