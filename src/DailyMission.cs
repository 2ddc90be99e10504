/*
 * Keeps one daily mission record up to date from game and server events and exposes it through the
 * static instance. Awake creates the record with an id of int.MinValue, and Start subscribes the
 * component to every event in mInterestEventDic. Each server success handler passes its player
 * state to SetCurrentDailyMission, which copies the server's target and progress unless a finished
 * run's result is still posting. OnGameFinished adds the run's value to the progress and sets the
 * completion flags, and marks the result as posting until ServerPostGameResults_Succeeded or the
 * next OnNewGameStarted clears it. The save and load events move the mission id and the last
 * mission-change time through PropertyStore.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class DailyMission : MonoBehaviour
{
	#region パラメータ
	/// <summary>
	/// The event handlers below keep this record current; DailyMissionProgress and
	/// DailyMissionReward read it through currentData.
	/// </summary>
	public class DailyMissionData
	{
		#region アクセサ
		/// <summary>
		/// ステージ完了直後であるか
		/// </summary>
		public bool isJustComplete { get; set; }
		
		/// <summary>
		/// ミッション完了しているか
		/// </summary>
		public bool isComplete { get; set; }

		/// <summary>
		/// ミッションID
		/// </summary>
		public int id { get; set; }

		/// <summary>
		/// ミッション期間
		/// </summary>
		public emPeriod period { get; set; }

		/// <summary>
		/// ミッション内容
		/// </summary>
		public emType type { get; set; }
		
		/// <summary>
		/// 整数値（ミッション内容に応じたゲームデータ）
		/// </summary>
		public long numNeeds { get; set; }

		/// <summary>
		/// 整数値（ミッション内容に応じたゲームデータ・現状の値）
		/// </summary>
		public long numCurrent { get; set; }
		
		/// <summary>
		/// リザルト送信中か
		/// </summary>
		public bool isResultPosting { get; set; }

		#endregion
	}

	#region 列挙型
	/// <summary>
	/// 達成条件期間
	/// </summary>
    public enum emPeriod
    {
		/// <summary>
		/// The server's challenge type is cast straight to this enum, so values map by position: 0
		/// is OnePlay and 1 is OneDay.
		/// </summary>
		OnePlay,	// 1プレイ
		OneDay,		// 1日
    }
    
	/// <summary>
	/// 達成条件種別
	/// </summary>
	public enum emType
    {
		/// <summary>
		/// Built from the last decimal digit of the server's mission type, so the order here fixes
		/// the mapping from 0 (Score) to 5 (Enemy).
		/// </summary>
		Score,		// スコア
		Ring,		// リング
		Pearl,		// パール
		Star,		// レッドスター
		Distance,	// 距離
		Enemy,		// ロボット
    }
	#endregion
	#endregion

	#region メンバ変数
    /// <summary>
    /// Start registers each entry with this component as the listener and the entry's priority.
    /// Each name has a handler named Event_ plus that name further down.
    /// </summary>
    private readonly Dictionary<string, EventDispatch.Priority> mInterestEventDic = new Dictionary<string, EventDispatch.Priority>()
    {
		// 更新が必要なタイミングのイベントに登録
		{ "OnNewGameStarted",						EventDispatch.Priority.Lowest },
		{ "OnGameFinished",							EventDispatch.Priority.Lowest },
		{ "OnGameDataLoaded",						EventDispatch.Priority.Normal },
		{ "OnGameDataSaveRequest",					EventDispatch.Priority.Normal },
		{ "ServerRetrievePlayerState_Succeeded",	EventDispatch.Priority.Normal },
		{ "ServerCommitWheelSpin_Succeeded",		EventDispatch.Priority.Normal },
		{ "ServerStartAct_Succeeded",				EventDispatch.Priority.Normal },
		{ "ServerPostGameResults_Succeeded",		EventDispatch.Priority.Normal },
		{ "ServerUpgradeCharacter_Succeeded",		EventDispatch.Priority.Normal },
		{ "ServerUpdateMessage_Succeeded",			EventDispatch.Priority.Normal },
		{ "ServerSendInvite_Succeeded",				EventDispatch.Priority.Normal },
		{ "ServerPurchase_Succeeded",				EventDispatch.Priority.Normal },
		{ "ServerRedStarExchange_Succeeded",		EventDispatch.Priority.Normal },
		{ "ServerCommitChaoWheelSpin_Succeeded",	EventDispatch.Priority.Normal }
    };

	/// <summary>
	/// Unix time when a new mission id was last seen; it stays 0 until a mission change or a data
	/// load sets it. IsNewMission compares against it, and the save handler stores it as a string.
	/// </summary>
	private long	m_lastUpdateTime		= 0;
	/// <summary>
	/// The save and load handlers must use the same key strings; if a key changes, a value saved
	/// under the old key is no longer found on load.
	/// </summary>
	private readonly string m_propertyNameDailyId		= "DailyMissionDailyId";		// 保存情報：ミッションID
	private readonly string m_propertyNameDailyChangeTime  = "DailyMissionDailyChangeTime"; // 保存情報：ミッション切り替え開始時刻

	#endregion

    #region プロパティ
	/// <summary>
	/// シングルトンインスタンス
	/// </summary>
    static public DailyMission instance
    {
        get { return s_instance; }
    }

	/// <summary>
	/// 現在のミッションデータ
	/// </summary>
    public DailyMissionData currentData
    {
        get;
        private set;
    }

	/// <summary>
	/// シングルトンランタイムインスタンス
	/// </summary>
    public static DailyMission	s_instance = null;
	#endregion

    #region プライベート関数
	/// <summary>
	/// [Unity] Behaviourの初回更新直前に呼ばれます。
	/// </summary>
	private void Awake()
	{
		// Only the first DailyMission to wake becomes the instance; a later one still builds its
		// own record but cannot be reached through instance.
		if (null == s_instance)
		{
			s_instance = this;
		}

		currentData  = new DailyMissionData();
		// int.MinValue means no mission yet: DailyMissionProgress treats a negative id as unset,
		// and the first server data with any other id takes the new-mission path.
		currentData.id = int.MinValue;
	}

	/// <summary>
	/// [Unity] 最初のフレームアップデート前に呼ばれます。
	/// </summary>
	private void Start()
	{
		// イベントリスナー登録
		RegisterInterestEvent();
	}

	/// <summary>
	/// 完了済みチェック
	/// </summary>
	public bool IsJustCompleted()
	{
		// Stays true from the end of the run that reached the target until the next
		// OnGameFinished, a mission change or a data load.
		return currentData.isJustComplete;
	}

	/// <summary>
	/// 完了済みチェック
	/// </summary>
	public bool IsCompleted()
	{
		return currentData.isComplete;
	}


	/// <summary>
	/// 新規ミッションか
	/// </summary>
	public bool IsNewMission(long time)
	{
		// True when the given time is earlier than the last mission change. Example: with a change
		// at 1000, a time of 900 gives true. While m_lastUpdateTime is 0, no non-negative time
		// qualifies.
		return (time < m_lastUpdateTime);
	}

	/// <summary>
	/// イベントリスナー登録
	/// </summary>
	private void RegisterInterestEvent()
	{
		foreach (KeyValuePair<string, EventDispatch.Priority> dic in mInterestEventDic)
		{
			EventDispatch.RegisterInterest(dic.Key, this, dic.Value);
		}
	}

	/// <summary>
	/// イベントリスナー解除
	/// </summary>
	private void UnregisterInterestEvent()
	{
		foreach (KeyValuePair<string, EventDispatch.Priority> dic in mInterestEventDic)
		{	
			EventDispatch.UnregisterInterest(dic.Key, this);
		}
	}

	/// <summary>
	/// プレイ結果からのデータ取得
	/// </summary>
	private long GetResultValue(emType type)
	{
		// Any type outside the six cases yields 0. Score reads the first tracked long stat, and
		// distance is converted with a cast to long.
		long num = 0L;
		switch (type)
		{
		case emType.Score:		num = PlayerStats.GetCurrentStats().m_trackedLongStats[0];	break;	// スコア
		case emType.Ring:		num = PlayerStats.GetCurrentStats().m_trackedStats[(int)PlayerStats.TrackedStats.BankedRings];		break;	// リング
		case emType.Pearl:		num = PlayerStats.GetCurrentStats().m_trackedStats[(int)PlayerStats.TrackedStats.Pearls];		break;	// パール
		case emType.Star:		num = PlayerStats.GetCurrentStats().m_trackedStats[(int)PlayerStats.TrackedStats.RedStarRings];		break;	// レッドスター
		case emType.Distance:	num = (long)ScoreTracker.SonicDistanceTravelled; 			break;	// 距離
		case emType.Enemy:		num = PlayerStats.GetCurrentStats().m_trackedStats[(int)PlayerStats.TrackedStats.KillEnemy];		break;	// ロボット
		}

		return num;
	}

	/// <summary>
	/// 現在のデイリーミッション設定
	/// </summary>
	private void SetCurrentDailyMission(ServerDailyChallengeData data)
	{
		// A new mission id records the change time, saves right away and clears the completion
		// and posting flags; the same id keeps them as they were.
		if (currentData.id != data.m_missionId)
		{
			m_lastUpdateTime = Belletra.Utility.GetCurrentUnixTime();

			currentData.id = data.m_missionId;
			PropertyStore.Save();

			currentData.isJustComplete = false;
			currentData.isComplete = false;
			currentData.isResultPosting = false;
		}

        // Assigned again so that the same-id path ends with the same fields set. The type is
        // m_missionType % 10; for example, 25 gives 5, which is Enemy.
        currentData.id       = data.m_missionId;
		currentData.period	 = (emPeriod)data.m_challengeType;
		currentData.type     = (emType  )(data.m_missionType % 10);
		currentData.numNeeds = data.m_missionContent;

        // While a result is posting, numCurrent already includes the run that OnGameFinished
        // added, so the server's value does not replace it.
        if (!currentData.isResultPosting)
        {
			currentData.numCurrent = data.m_challengeValue;
        }

		// 状態更新
		currentData.isComplete = (currentData.numNeeds <= currentData.numCurrent);
	}
    #endregion


	#region イベント登録関数

	/// <summary>
	/// イベント：OnNewGameStarted
	/// </summary>
	private void Event_OnNewGameStarted()
	{
		// Clears the posting flag at the start of each run, so the server's progress is accepted
		// again even if the last result was never confirmed.
		currentData.isResultPosting = false;
	}

	/// <summary>
	/// イベント：OnGameFinished
	/// </summary>
	private void Event_OnGameFinished()
	{
		// Cleared first, so a run that misses the target, or a mission that was already complete,
		// does not show the reward screen again.
		currentData.isJustComplete = false;
		
		// 未達成の場合のみ更新
		if( !currentData.isComplete )
		{
			// 現在値の更新
			currentData.numCurrent = GetResultValue( currentData.type ) + currentData.numCurrent;

			// 完了チェック
			currentData.isJustComplete	= (currentData.numNeeds <= currentData.numCurrent);
			// Example: numNeeds 5000 and numCurrent 3000, then a run worth 2500, gives 5500, so
			// both flags become true.
			currentData.isComplete		= currentData.isJustComplete;
		
			// A OnePlay mission must be met within one run, so a failed run drops progress back to
			// 0; a OneDay mission keeps the running sum.
			if( !currentData.isComplete && (int)currentData.period == (int)emPeriod.OnePlay )
			{
				currentData.numCurrent = 0;
			}
			
			// Blocks SetCurrentDailyMission from overwriting the local progress until the results
			// post succeeds or a new game starts.
			currentData.isResultPosting = true;
		}
	}
    
	/// <summary>
	/// イベント：OnGameDataSaveRequest
	/// </summary>
	private void Event_OnGameDataSaveRequest()
	{
		// The change time is stored as a decimal string and read back with long.Parse in the load
		// handler.
		PropertyStore.Store<int>( m_propertyNameDailyId, currentData.id );
		string time = m_lastUpdateTime.ToString();
		PropertyStore.Store<string>( m_propertyNameDailyChangeTime, time );
	}

	/// <summary>
	/// イベント：OnGameDataLoaded
	/// </summary>
	private void Event_OnGameDataLoaded( ActiveProperties activeProperties )
	{
		// ミッションID
		if (activeProperties.DoesPropertyExist( m_propertyNameDailyId ))
		{
			// Loading an id clears both completion flags. numCurrent, period and type keep their
			// in-memory values until the next server state recomputes them.
			currentData.id = activeProperties.GetInt( m_propertyNameDailyId );
			currentData.isJustComplete = false;
			currentData.isComplete = false;
		}

		// ミッション切り替え開始時刻
		if (activeProperties.DoesPropertyExist( m_propertyNameDailyChangeTime ))
		{
			string sTime = activeProperties.GetString( m_propertyNameDailyChangeTime );
			// long.Parse throws FormatException if the stored string is not a valid long.
			m_lastUpdateTime = long.Parse(sTime);
		}
	}

    /// <summary>
    /// イベント：ServerRetrievePlayerState_Succeeded
    /// </summary>
    private void Event_ServerRetrievePlayerState_Succeeded( ServerPlayerState playerState )
    {
        // All the server success handlers below route their player state through here and ignore
        // their other parameters.
        SetCurrentDailyMission( playerState.m_dailyChallengeData );
    }

    /// <summary>
    /// イベント：ServerCommitWheelSpin_Succeeded
    /// </summary>
    private void Event_ServerCommitWheelSpin_Succeeded( ServerPlayerState playerState, ServerWheelOptions wheelOptions )
    {
        Event_ServerRetrievePlayerState_Succeeded( playerState );
    }

    /// <summary>
    /// イベント：ServerStartAct_Succeeded
    /// </summary>
    private void Event_ServerStartAct_Succeeded( ServerPlayerState playerState, ServerMileageBonus mileageBonus, int skillTokenId )
    {
        Event_ServerRetrievePlayerState_Succeeded( playerState );
    }

    /// <summary>
    /// イベント：ServerPostGameResults_Succeeded
    /// </summary>
    private void Event_ServerPostGameResults_Succeeded( ServerPlayerState playerState, ServerWheelOptions wheelOptions, ServerMileageState mileageState, int beforeEvaluation, List<ServerItemState> dailyMissionIncentiveList, List<ServerMileageIncentive> mileageIncentiveList )
    {
        Event_ServerRetrievePlayerState_Succeeded( playerState );
        // The flag is cleared only after the copy, so this response's challenge value is skipped;
        // the server's count is taken from the next player state onward.
        currentData.isResultPosting = false;
    }

    /// <summary>
    /// イベント：ServerUpgradeCharacter_Succeeded
    /// </summary>
    private void Event_ServerUpgradeCharacter_Succeeded( ServerPlayerState playerState )
    {
        Event_ServerRetrievePlayerState_Succeeded( playerState );
    }

    /// <summary>
    /// イベント：ServerUpdateMessage_Succeeded
    /// </summary>
    private void Event_ServerUpdateMessage_Succeeded( ServerPlayerState playerState, List<ServerPresentState> presentList, List<ServerPresentState> presentChaoRentalStateList, List<int> missingMessageIdList, List<int> missingOperatorMessageIdList )
    {
        Event_ServerRetrievePlayerState_Succeeded( playerState );
    }

    /// <summary>
    /// イベント：ServerSendInvite_Succeeded
    /// </summary>
    private void Event_ServerSendInvite_Succeeded( ServerPlayerState playerState, List<ServerPresentState> incentiveList )
    {
        Event_ServerRetrievePlayerState_Succeeded( playerState );
    }

    /// <summary>
    /// イベント：ServerPurchase_Succeeded
    /// </summary>
    private void Event_ServerPurchase_Succeeded( ServerPlayerState playerState )
    {
        Event_ServerRetrievePlayerState_Succeeded( playerState );
    }

    /// <summary>
    /// イベント：ServerRedStarExchange_Succeeded
    /// </summary>
    private void Event_ServerRedStarExchange_Succeeded( ServerPlayerState playerState )
    {
        Event_ServerRetrievePlayerState_Succeeded( playerState );
    }

    /// <summary>
    /// イベント：ServerCommitChaoWheelSpin_Succeeded
    /// </summary>
    private void Event_ServerCommitChaoWheelSpin_Succeeded( ServerPlayerState playerState, ServerChaoWheelOptions chaoWheelOptions, ServerChaoSpinResult resultChaoSpinResult )
    {
        Event_ServerRetrievePlayerState_Succeeded( playerState );
    }

	#endregion
}
