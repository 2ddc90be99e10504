/*
 * Coroutine that requests one page of leaderboard entries and one page of friend entries, waits
 * frame by frame, and writes the reply into shared objects held by ServerInterface. The weekBefore
 * flag picks the target: the current set (MyLeaderboardEntry, LeaderboardEntries,
 * LeaderboardFriendEntries) or the Before set. Each ranked entry gets its incentive item looked up
 * from its grade, and each ranked or friend entry gets a comeback flag from CheckComeback. The
 * success event passes the shared objects themselves, so a later request for the same week clears
 * and refills what listeners were given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Belletra;

public class ServerGetLeaderboardEntries
{
    public ServerGetLeaderboardEntries()
    {
    }

	public static IEnumerator Process(int first, int count, int friendFirst, int friendCount, bool weekBefore)
	{
		NetServerGetLeaderboardEntries net = new NetServerGetLeaderboardEntries(first, count, friendFirst, friendCount, weekBefore);

		net.Request();

		while (net.IsExecuting())
		{
			yield return null;
		}
		
		if (net.IsSucceeded())
		{
			// 自分のランキング
			ServerLeaderboardEntry myLeaderboardEntry = (net.paramWeekBefore) ? ServerInterface.BeforeMyLeaderboardEntry : ServerInterface.MyLeaderboardEntry;
			ServerLeaderboardEntry resultMyLeaderboardEntry = net.resultMyLeaderboardEntry;
			if (resultMyLeaderboardEntry != null)
			{
				// The reply is copied into the shared entry rather than replacing it, so
				// references held elsewhere see the new values. If the reply has no own entry, the
				// old values remain and are still sent with the event.
				resultMyLeaderboardEntry.CopyTo(myLeaderboardEntry);
				
				// ランキング報酬設定
				ServerRankingItemState rankingItem = net.GetResultRankIncentiveEntry(resultMyLeaderboardEntry.m_grade);
				// When no incentive matches the grade, the item id and count keep whatever values
				// were copied in.
				if (rankingItem != null)
				{
					myLeaderboardEntry.m_rankIncentiveItemId = rankingItem.m_itemId;
					myLeaderboardEntry.m_rankIncentiveItemNum = rankingItem.m_num;
				}
			}
			
			// ランキング一覧
			List<ServerLeaderboardEntry> leaderboardEntries = (net.paramWeekBefore) ? ServerInterface.BeforeLeaderboardEntries : ServerInterface.LeaderboardEntries;
			// The list is cleared first so that it holds only this page; lastOffset is passed on
			// in the event for paging onward.
			leaderboardEntries.Clear();
			
			int lastOffset = net.resultLastOffset;
			for (int i = 0; i < net.resultEntries; ++i)
			{
				// The looked-up incentive and the comeback flag are written onto each entry before
				// it is added.
				ServerLeaderboardEntry leaderboardEntry = net.GetResultLeaderboardEntry(i);
				
				// ランキング報酬設定
				ServerRankingItemState rankingItem = net.GetResultRankIncentiveEntry(leaderboardEntry.m_grade);
				if (rankingItem != null)
				{
					leaderboardEntry.m_rankIncentiveItemId = rankingItem.m_itemId;
					leaderboardEntry.m_rankIncentiveItemNum = rankingItem.m_num;
				}
				
				// 復帰フラグ
				leaderboardEntry.m_comebackFlg = CheckComeback(leaderboardEntry.m_hspId, net);
				
				leaderboardEntries.Add(leaderboardEntry);
			}
			
			// 友達ランキング一覧
			List<ServerGameFriendEntry> leaderboardFriendEntries = (net.paramWeekBefore) ? ServerInterface.BeforeLeaderboardFriendEntries : ServerInterface.LeaderboardFriendEntries;
			// Friend entries are cleared and refilled in the same way, but they get only the
			// comeback flag and no incentive.
			leaderboardFriendEntries.Clear();
			
			int friendLastOffset = net.resultFriendLastOffset;
			for (int i = 0; i < net.resultFriendEntries; ++i)
			{
				ServerGameFriendEntry friendEntry = net.GetResultFriendEntry(i);
				
				// 復帰フラグ
				friendEntry.m_comebackFlg = CheckComeback(friendEntry.m_hspId, net);
				
				leaderboardFriendEntries.Add(friendEntry);
			}
			
			EventDispatch.GenerateEvent(SuccessEvent, myLeaderboardEntry, leaderboardEntries, leaderboardFriendEntries, lastOffset, friendLastOffset);
		}
		else
		{
			EventDispatch.GenerateEvent(FailEvent, net.resultStCd);
		}
	}
	
	/// <summary>
	/// Linear scan of the reply's comeback ids using string equality. A page of N entries with M
	/// comeback ids costs up to N times M comparisons; a null hspId matches only a null id.
	/// </summary>
	private static bool CheckComeback(string hspId, NetServerGetLeaderboardEntries net)
	{
		for (int i=0; i<net.resultComebacks; ++i)
		{
			string comebackId = net.GetResultComeback(i);
			if (hspId == comebackId)
			{
				return true;
			}
		}
		
		return false;
	}

    private const string SuccessEvent = "ServerGetLeaderboardEntries_Succeeded";
    private const string FailEvent = "ServerGetLeaderboardEntries_Failed";
}
