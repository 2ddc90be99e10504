// Stand-in for the social-platform SDK's HSPCoin: only its callback types are used.
using System.Collections.Generic;

/// <summary>
/// Declares callback interfaces only; nothing in this stub ever calls them.
/// </summary>
public class HSPCoin
{
	public interface HSPCoinActionCB
	{
		void OnCoinAction( long totalCoinBalance, HSPResult result );
	}

	public interface HSPMigrateCoinCB
	{
		void OnCoinMigration( long freeCoinBalance, long paidCoinBalance, long totalCoinBalance, HSPResult result );
	}

	public interface HSPQueryCoinBalanceCB
	{
		void OnQueryCoinBalance( long freeCoinBalance, long paidCoinBalance, long totalCoinBalance, HSPResult result );
	}

	public interface HSPQueryCoinHistoryCB
	{
		void OnQueryCoinHistory( List<HSPCoinHistory> coinHistoryList, long freeCoinBalance, long paidCoinBalance,
			long totalCoinBalance, HSPResult result );
	}
}
