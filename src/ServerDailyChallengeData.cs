/*
 * Holds one daily challenge mission's state as plain public fields, with a constructor that zeroes
 * every number and a CopyTo that overwrites all seven fields of another instance.
 */
using System;

public class ServerDailyChallengeData
{
    public int m_missionId;						// ミッションID
    public int m_missionType;					// ミッションタイプ
    public int m_missionContent;				// ミッション内容
    public int m_challengeType;					// キャラクターチャレンジタイプ
    public int m_characterId;					// キャラクターID
    public DateTime m_missionEndTime; 			// ミッション終了時間
    public int m_challengeValue;				// 現在値
    
    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public ServerDailyChallengeData()
    {
        m_missionId = 0;
        m_missionType = 0;
        m_missionContent = 0;
        m_characterId = 0;
        m_challengeType = 0;
        // The end time starts at the current time from DCTime instead of the DateTime minimum
        // value, so a fresh instance's end time equals its creation moment.
        m_missionEndTime = DCTime.GetCurrentTime();
        m_challengeValue = 0;
    }

    /// <summary>
    /// 指定クラスへのコピー.
    /// </summary>
    /// <param name="to">コピー先</param>
    public void CopyTo(ServerDailyChallengeData to)
    {
        to.m_missionId		 = m_missionId;
        to.m_missionType	 = m_missionType;
        to.m_missionContent	 = m_missionContent;
        to.m_challengeType	 = m_challengeType;
        to.m_characterId	 = m_characterId;
        to.m_missionEndTime	 = m_missionEndTime;
        to.m_challengeValue	 = m_challengeValue;
    }
}
