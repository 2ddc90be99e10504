/*
 * Builds the weekly leaderboard request and holds what comes back. DoRequest names the server
 * action and writes the ranking range, the this-week or last-week flag and the friend range. A
 * range is skipped when its start or count is negative. DoDidSuccess fills the player's entry,
 * ranking page, presents, friends, rank rewards and comeback list from the response.
 * DoDidSuccessEmulation builds ranking and friend pages locally instead. The ranking start is kept
 * shifted up by one and the returned ranking offset shifted down by one, so both of those setters
 * change the value they are given.
 */
using UnityEngine;
using System.Collections.Generic;

using LitJson;

namespace Belletra {
public class NetServerGetLeaderboardEntries : NetBase
{
    #region    // Execute
    //
    // Execute
    //

    public NetServerGetLeaderboardEntries() : this(-1, -1, -1, -1, false) {}

    //得点ランキングを取得
    //週次指定可能に更新（false:今週 true:先週）
    public NetServerGetLeaderboardEntries(int first, int count, int friendFirst, int friendCount, bool weekBefore)
    {
        // ランキング
        paramFirst = first;
        // The assignment above goes through the paramFirst setter, so first = 0 is stored as 1 and
        // the default -1 is stored as 0.
        paramCount = count;
        // 先週or今週
        paramWeekBefore = weekBefore;
        // フレンド
        paramFriendFirst = friendFirst;
        paramFriendCount = friendCount;
    }
    #endregion // Execute

    #region    // Request & Response
    //
    // Request & Response
    //
    
    private const int NumMaxRank = 201;//!< ニセデータの201番目に自分を入れる
    /// <summary>
    /// The emulated ranking stops before index NumMaxRank, and rank NumMaxRank itself is the slot
    /// given to the player; the emulated friend list stops before index NumMaxFriend.
    /// </summary>
    private const int NumMaxFriend = 300;//!< ニセデータの300番目までフレンドいる

    protected override void DoRequest()
    {
        SetAction("Leaderboard/getWeeklyLeaderboardEntries");

        // The ranking and friend ranges are each written only when start and count are
        // non-negative, so the parameterless constructor sends only weekBefore.
        SetParameter_Ranking();
        SetParameter_WeekBefore();
        SetParameter_Friend();
    }

    //成功時のサーバー操作詳細
    protected override void DoDidSuccess(JsonData jdata)
    {
        // 自身のエントリー情報
        GetResponse_MyEntry(jdata);
        // エントリーリストを取得
        GetResponse_EntriesList(jdata);
        // プレゼントリストを取得
        GetResponse_PresentList(jdata);
        // フレンドリストを取得
        GetResponse_FriendEntriesList(jdata);
        // 順位対象報酬リストを取得
        GetResponse_RankIncentiveList(jdata);
        // カムバック報酬対象となるフレンドリストを取得
        GetResponse_ComebackList(jdata);
    }

    //エミュ時のサーバー操作詳細
    protected override void DoDidSuccessEmulation()
    {
        // The player sits at rank NumMaxRank with the locally known id, and both lists are
        // replaced rather than appended to.
        resultMyLeaderboardEntry = new ServerLeaderboardEntry();
        resultMyLeaderboardEntry.m_grade = NumMaxRank;
        resultMyLeaderboardEntry.m_hspId = SocialPlatform.AltId;      //ローカルのデータを使う

        resultLeaderboardEntriesList = new List<ServerLeaderboardEntry>(); //clear

        resultFriendEntriesList = new List<ServerGameFriendEntry>();       //clear

        // ランキング
        if (0 < paramFirst)
        {
            int idx;
            // idx runs from the caller's zero-based start for paramCount entries, capped below
            // NumMaxRank. For example first = 0 and count = 3 give idx 0 to 2, ranks 1 to 3 and
            // scores 10000, 9900 and 9800. The last offset is then stored as 2 after the setter's
            // decrement. With a count of 0 nothing is added and the offset keeps its earlier
            // value.
            for (idx = paramFirst - 1; idx < NumMaxRank && idx < paramFirst - 1 + paramCount; idx++)
            {
                // ランキング作成
                ServerLeaderboardEntry entry = new ServerLeaderboardEntry();
                int rank = idx + 1;
                if (rank != NumMaxRank)
                {
                    entry.m_hspId = "Belletra_" + string.Format("{0:D4}", rank);
                    entry.m_grade = rank;
                    entry.m_score = 10000 - idx * 100;
                    entry.m_name = "Belletra_" + string.Format("{0:D4}", rank);
                    entry.m_url = string.Empty;
                    resultLastOffset = idx + 1;
                }
                else
                {
                    // Rank NumMaxRank is the player's slot: it uses the player entry's CopyTo with
                    // the new entry, and the offset is set to -1, which the setter stores as -2.
                    resultMyLeaderboardEntry.CopyTo(entry);
                    resultLastOffset = -1; //to Last
                }
                resultLeaderboardEntriesList.Add(entry);
            }
        }
        else
        {
            // Without a ranking range the offset is set to -1 as well, stored as -2.
            resultLastOffset = -1; //to Last
        }

        // フレンド
        if (0 <= paramFriendFirst)
        {
            int idx;
            // Friend indices stay zero-based. For example friendFirst = 0 and count = 2 yield ids
            // Belletra_0000 and Belletra_0001 and a friend last offset of 2, with no setter shift.
            for (idx = paramFriendFirst; idx < NumMaxFriend && idx < paramFriendFirst + paramFriendCount; idx++)
            {
                // ランキング作成
                ServerGameFriendEntry entry = new ServerGameFriendEntry();
                int rank = idx;
                entry.m_hspId = "Belletra_" + string.Format("{0:D4}", rank);
                entry.m_name = "Belletra_" + string.Format("{0:D4}", rank);
                entry.m_url = string.Empty;
                resultFriendEntriesList.Add(entry);

                if (rank != NumMaxFriend)
                {
                    resultFriendLastOffset = idx + 1;
                }
                else
                {
                    resultFriendLastOffset = -1;
                }
            }
        }
        else
        {
            // A negative friend start marks the friend list as ended with -1, stored unshifted.
            resultFriendLastOffset = -1;
        }
    }
    #endregion // Request & Response

    #region    // GenerateRequest
    public override void GenerateRequest()
    {
        // Subtracts one to undo the paramFirst shift, so listeners get the caller's original
        // zero-based start along with the other parameters.
        EventDispatch.GenerateEvent("ServerGetLeaderboardEntries", paramFirst - 1, paramCount, paramFriendFirst, paramFriendCount, paramWeekBefore);
    }
    #endregion

    #region    // Parameter
    //
    // Paramter
    //
    // ランキング
    private int mParamFirst;
    public int paramFirst
    {
        get { return mParamFirst; }
        // The getter returns the shifted value, so DoRequest sends first + 1, and the emulation
        // subtracts one again to get its starting index.
        set { mParamFirst = value+1; }  //!< 表示は1からだけどサーバは0からなのでインクリメント
    }
    public int paramCount
    {
        get; set;
    }
    public int paramFriendFirst
    {
        get; set;
    }
    public int paramFriendCount
    {
        get; set;
    }

    public bool paramWeekBefore
    {
        get; set;
    }

    // リクエスト送信
    private void SetParameter_Ranking()
    {
        // paramFirst > 0 means the caller passed first >= 0; a count of 0 still passes this check
        // and is sent.
        if (0 < paramFirst && -1 < paramCount)
        {
            WriteActionParamValue("first", paramFirst);
            WriteActionParamValue("count", paramCount);
        }
    }

    private void SetParameter_WeekBefore()
    {
        WriteActionParamBool("weekBefore", paramWeekBefore);
    }

    private void SetParameter_Friend()
    {
        // Unlike the ranking start, the friend start is sent exactly as the caller gave it.
        if (-1 < paramFriendFirst && -1 < paramFriendCount)
        {
            WriteActionParamValue("friendListFirst", paramFriendFirst);
            WriteActionParamValue("friendListCount", paramFriendCount);
        }
    }
    #endregion // Parameter

    #region    // Result
    //
    // Result
    //
    // ランキング
    private int mResultLastOffset;
    public int resultLastOffset
    {
        get { return mResultLastOffset; }
        // Stores value - 1, so a server lastOffset of 5 reads back as 4; resultFriendLastOffset
        // keeps the server value unchanged.
        protected set { mResultLastOffset = value - 1; } //!< 表示は1からだけどサーバは0からなのでデクリメント
    }
    public int resultFriendLastOffset { get; protected set; }

    // 自分の順位情報
    public ServerLeaderboardEntry resultMyLeaderboardEntry { get; protected set; }

    // エントリー情報の数を取得
    public int resultEntries
    {
        get
        {
            // The lists are null until a success path runs, so every count getter returns 0 and
            // every index lookup returns null before then.
            if (null != resultLeaderboardEntriesList)
            {
                return resultLeaderboardEntriesList.Count;
            }
            return 0;
        }
    }
    // フレンドエントリー情報の数を取得
    public int resultFriendEntries
    {
        get
        {
            if (null != resultFriendEntriesList)
            {
                return resultFriendEntriesList.Count;
            }
            return 0;
        }
    }
    // プレゼント情報の数を取得
    public int resultPresents
    {
        get
        {
            if (null != resultPresentList)
            {
                return resultPresentList.Count;
            }
            return 0;
        }
    }
    // 順位情報の数を取得
    public int resultRankIncentiveEntries
    {
        get
        {
            if (null != resultRankIncentiveList)
            {
                return resultRankIncentiveList.Count;
            }
            return 0;
        }
    }
    // カムバック情報の数を取得
    public int resultComebacks
    {
        get
        {
            if (null != resultComebackList)
            {
                return resultComebackList.Count;
            }
            return 0;
        }
    }

   	// エントリー情報リスト
   	protected List<ServerLeaderboardEntry> resultLeaderboardEntriesList { get; set; }
    // エントリー情報を取得
    public ServerLeaderboardEntry GetResultLeaderboardEntry(int index)
    {
        // An out-of-range index returns null instead of throwing.
        if (0 <= index && resultEntries > index)
		{
            return resultLeaderboardEntriesList[index];
		}
        return null;
    }
   	// フレンドエントリー情報リスト
   	protected List<ServerGameFriendEntry> resultFriendEntriesList { get; set; }
    // フレンドエントリー情報を取得
    public ServerGameFriendEntry GetResultFriendEntry(int index)
    {
        if (0 <= index && resultFriendEntries > index)
		{
            return resultFriendEntriesList[index];
		}
        return null;
    }
   	// プレゼント情報リスト
   	protected List<ServerPresentState> resultPresentList { get; set; }
    // プレゼント情報を取得
    public ServerPresentState GetResultPresentEntry(int index)
    {
        if (0 <= index && resultPresents > index)
		{
            return resultPresentList[index];
		}
        return null;
    }
   	// 順位対象報酬情報リスト
   	protected List<ServerRankingItemState> resultRankIncentiveList { get; set; }
    // 順位対象報酬情報を取得
    public ServerRankingItemState GetResultRankIncentiveEntry(int grade)
    {
        // Searches by each entry's m_rank, not by list position, and returns the first match or
        // null.
        for (int idx = 0; idx < resultRankIncentiveEntries; idx++)
		{
            if (resultRankIncentiveList[idx].m_rank == grade)
            {
                return resultRankIncentiveList[idx];
            }
		}
        return null;
    }
   	// カムバック報酬対象のフレンドリスト
   	protected List<string> resultComebackList { get; set; }
    // カムバック報酬対象のフレンドを取得
    public string GetResultComeback(int index)
    {
        if (0 <= index && resultComebacks > index)
		{
            return resultComebackList[index];
		}
        return null;
    }
    #endregion // Result

    // 自分のエントリー情報のチェック
    private void GetResponse_MyEntry(JsonData jdata)
    {
        // Parsed from the playerEntry object of the response.
        resultMyLeaderboardEntry = NetUtil.AnalyzeLeaderboardEntryJson(jdata, "playerEntry");
    }
    // エントリーリストを取得
    private void GetResponse_EntriesList(JsonData jdata)
    {
        // Each response assigns a new list, so a list reference taken from an earlier response
        // keeps its old contents.
        resultLeaderboardEntriesList = new List<ServerLeaderboardEntry>();
        JsonData jchildren = NetUtil.GetJsonArray(jdata, "entriesList");
        int count = jchildren.Count;
        for (int idx = 0; idx < count; idx++)
        {
            JsonData jdataSub = jchildren[idx];
            ServerLeaderboardEntry entry = NetUtil.AnalyzeLeaderboardEntryJson(jdataSub, string.Empty);
            resultLeaderboardEntriesList.Add(entry);
        }
        // lastOffset passes through the decrementing setter.
        resultLastOffset = NetUtil.GetJsonInt(jdata, "lastOffset");
    }
    // プレゼントリストを取得
    private void GetResponse_PresentList(JsonData jdata)
    {
        resultPresentList = new List<ServerPresentState>();
        JsonData jchildren = NetUtil.GetJsonArray(jdata, "presentList");
        int count = jchildren.Count;
        for (int idx = 0; idx < count; idx++)
        {
            JsonData jdataSub = jchildren[idx];
            ServerPresentState entry = NetUtil.AnalyzePresentStateJson(jdataSub, string.Empty);
            resultPresentList.Add(entry);
        }
    }
    // フレンドエントリーリストを取得
    private void GetResponse_FriendEntriesList(JsonData jdata)
    {
        resultFriendEntriesList = new List<ServerGameFriendEntry>();
        JsonData jchildren = NetUtil.GetJsonArray(jdata, "friendList");
        int count = jchildren.Count;
        for (int idx = 0; idx < count; idx++)
        {
            JsonData jdataSub = jchildren[idx];
            ServerGameFriendEntry entry = NetUtil.AnalyzeGameFriendEntryJson(jdataSub, string.Empty);
            resultFriendEntriesList.Add(entry);
        }
        // The friend offset is stored as the server sent it.
        resultFriendLastOffset = NetUtil.GetJsonInt(jdata, "friendListLastOffset");
    }
    // 順位対象報酬情報リストを取得
    private void GetResponse_RankIncentiveList(JsonData jdata)
    {
        resultRankIncentiveList = new List<ServerRankingItemState>();
        // rankIncentiveList and comebackList are checked with IsExist first; when absent, the
        // result list stays empty rather than null.
        if (NetUtil.IsExist(jdata, "rankIncentiveList"))
        {
            JsonData jchildren = NetUtil.GetJsonArray(jdata, "rankIncentiveList");
            int count = jchildren.Count;
            for (int idx = 0; idx < count; idx++)
			{
                JsonData jdataSub = jchildren[idx];
                ServerRankingItemState entry = NetUtil.AnalyzeRankingItemStateJson(jdataSub, string.Empty);
                resultRankIncentiveList.Add(entry);
            }
        }
    }
    // カムバック報酬対象のフレンドリストを取得
    private void GetResponse_ComebackList(JsonData jdata)
    {
        resultComebackList = new List<string>();
        if (NetUtil.IsExist(jdata, "comebackList"))
        {
            JsonData jchildren = NetUtil.GetJsonArray(jdata, "comebackList");
            int count = jchildren.Count;
            for (int idx = 0; idx < count; idx++)
			{
                JsonData jdataSub = jchildren[idx];
                // Each element is read as a long and kept as its decimal string.
                string entry = NetUtil.GetJsonLong(jdataSub).ToString();
                resultComebackList.Add(entry);
            }
        }
    }
}
}
