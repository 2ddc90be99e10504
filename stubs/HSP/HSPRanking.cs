// Stand-in for the social-platform SDK's HSPRanking: a ranking of the game, whose scores are the
// "rank=memberNo,score" lines of HSPGuest.txt, in their order from grade 1.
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

	/// <summary>
	/// Answers the scores of the grades from index (from 1) on, at most count of them, and no score
	/// of the member's own.
	/// </summary>
	public void QueryScoresByScope( int scope, HSPRankingPeriod period, int index, int count, HSPQueryScoresByScopeCB callback )
	{
		List<HSPScore> scores = new List<HSPScore>();
		List<string> ranks = HSPCore.SettingValues( "rank" );
		for ( int grade = System.Math.Max( index, 1 ); grade < index + count && grade <= ranks.Count; ++grade )
		{
			string[] values = ranks[grade - 1].Split( ',' );
			scores.Add( new HSPScore( long.Parse( values[0] ), long.Parse( values[1] ), grade ) );
		}
		HSPCallbacks.Post( () => callback.OnScoresReceive( null, scores, HSPResult.Success ) );
	}
}
