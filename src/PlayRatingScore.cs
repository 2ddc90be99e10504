/*
 * Keeps one play's results in shared static fields: ring and enemy counts, which are turned into
 * percentage accuracies, and an aerial attack count. Each of the three results is graded gold,
 * silver or copper against fixed thresholds, and the grades are tallied into star counts. Callers
 * set the counts first, then call the Recalculation methods, then read ratings or call
 * UpdateStarCount. Nothing resets automatically, so values carry over until a Reset method runs.
 */
using UnityEngine;

public static class PlayRatingScore
{
    public enum enPlayRating
    {
        enGold,
        enSilver,
        enCopper,

        /// <summary>
        /// Not a rating: its value 3 sizes m_star_count, so the three ratings (0 to 2) index that
        /// array directly.
        /// </summary>
        enPlayRating_Count,
    };


    /// <summary>
    /// ランク判定の為の定数
    /// </summary>
    const float RING_GOLD_ACCURACY   = 80.00f;
    /// <summary>
    /// Ring and enemy thresholds are percentages compared with &gt;=, so exactly 50 is silver and
    /// exactly 80 is gold.
    /// </summary>
    const float RING_SILVER_ACCURACY = 50.00f;

    const float ENEMY_GOLD_SCCURACY   = 80.00f;
    const float ENEMY_SILVER_SCCURACY = 50.00f;

    /// <summary>
    /// Aerial thresholds are raw counts: 3 or more is gold, 2 is silver, 0 or 1 is copper.
    /// </summary>
    const int AERIAL_GOLD_COUNT   = 3;
    const int AERIAL_SILVER_COUNT = 2;

    

    static float m_ringAccuracy = 0.00f;
    /// <summary>
    /// リング正答率
    /// </summary>
    public static float RingAccuracy
    {
        get { return m_ringAccuracy; }
        set { m_ringAccuracy = value; }
    }

    static float m_enemyAccuracy = 0.00f;
    /// <summary>
    /// エネミー撃破率
    /// </summary>
    public static float EnemyAccuracy
    {
        get { return m_enemyAccuracy; }
        set { m_enemyAccuracy = value; }
    }

    static int m_aerialCount = 0;
    /// <summary>
    /// 空中攻撃の回数
    /// </summary>
    public static int AerialCount
    {
        get { return m_aerialCount; }
        set { m_aerialCount = value; } 
    }

    static int m_totalRings = 0;
    /// <summary>
    /// リング総数
    /// </summary>
    public static int TotalRings
    {
        get { return m_totalRings; }
        set { m_totalRings = value; }
    }
    /// <summary>
    /// ボーナス込リング総数
    /// </summary>
    public static int BonusTotalRings
    {
        // The BankBonus parameter is added to 1 as a fraction: 100 rings with 0.25 gives 125, and
        // the int cast truncates any remainder.
        get { return (int)(m_totalRings * (1.00f + PowerUps.GetParameter(PowerUps.Type.BankBonus))); }
    }

    static int m_ringCount = 0;    // 現在のリング取得数
    public static int RingCount {
        get { return m_ringCount; }
        set { m_ringCount = value; }
    }

    /// <summary>
    /// This count, not RingCount, is the numerator of the ring accuracy.
    /// </summary>
    static int m_ingetsRings = 0;
    /// <summary>
    /// 現在のリング数
    /// </summary>
    public static int GetsRings
    {
        get { return m_ingetsRings; }
        set { m_ingetsRings = value; }
    }

    static int m_totalEnemy = 0;
    /// <summary>
    /// エネミー総数
    /// </summary>
    public static int TotalEnemy
    {
        get { return m_totalEnemy; }
        set { m_totalEnemy = value; }
    }

    static int m_destroyEnemy = 0;
    /// <summary>
    /// エネミー撃破数
    /// </summary>
    public static int DestroyEnemy
    {
        get { return m_destroyEnemy; }
        set { m_destroyEnemy = value; }
    }

    /// <summary>
    /// リングのレート取得
    /// </summary>
    public static enPlayRating GetRingRating()
    {
        // Reads the cached accuracy, so RecalculationRingAccuracy must run after the counts change
        // or an old value is graded.
        if (m_ringAccuracy >= RING_GOLD_ACCURACY) {
            return enPlayRating.enGold;
        } else if (m_ringAccuracy >= RING_SILVER_ACCURACY) {
            return enPlayRating.enSilver;
        } else {
            return enPlayRating.enCopper;
        }
    }

    /// <summary>
    /// エネミーのレート取得
    /// </summary>
    public static enPlayRating GetEnemyRating()
    {
        if (m_enemyAccuracy >= ENEMY_GOLD_SCCURACY) {
            return enPlayRating.enGold;
        } else if (m_enemyAccuracy >= ENEMY_SILVER_SCCURACY) {
            return enPlayRating.enSilver;
        } else {
            return enPlayRating.enCopper;
        }
    }

    /// <summary>
    /// エリアルのレート取得
    /// </summary>
    public static enPlayRating GetAerialRating()
    {
        if (m_aerialCount >= AERIAL_GOLD_COUNT) {
            return enPlayRating.enGold;
        } else if (m_aerialCount >= AERIAL_SILVER_COUNT) {
            return enPlayRating.enSilver;
        } else {
            return enPlayRating.enCopper;
        }
    }

    /// <summary>
    /// 正答率の計算
    /// </summary>
    public static void RecalculationRingAccuracy()
    {
        m_ringAccuracy = 0f;
        // Either count being zero leaves accuracy at 0, which avoids dividing by zero; 7 of 9
        // rings gives 77.78, which is silver.
        if (m_ingetsRings != 0 && m_totalRings != 0) {
            m_ringAccuracy = m_ingetsRings * 100f / m_totalRings;
        }
    }

    public static void ResetRingCount()
    {
        // m_ringAccuracy is not cleared here and keeps its last percentage until recalculated.
        m_ringCount = 0;
        m_totalRings = 0;
        m_ingetsRings = 0;
    }

    /// <summary>
    /// 撃破数の計算
    /// </summary>
    public static void RecalculationEnemyAccuracy()
    {
        m_enemyAccuracy = 0f;
        if (m_destroyEnemy != 0 && m_totalEnemy != 0) {
            // For example, 4 of 5 enemies gives 80, which is gold.
            m_enemyAccuracy = m_destroyEnemy * 100f / m_totalEnemy;
        }
    }

    public static void ResetEnemyCount()
    {
        m_totalEnemy = 0;
        m_destroyEnemy = 0;
    }

    public static void ResetAerialCount()
    {
        m_aerialCount = 0;
    }

    /// <summary>
    /// 星のカウント更新
    /// </summary>
    static int[] m_star_count = new int[(int)enPlayRating.enPlayRating_Count];
    public static void UpdateStarCount()
    {
        // Each call adds three stars, one per category, so calling it twice for one play counts
        // that play twice.
        m_star_count[(int)GetAerialRating()]++;
        m_star_count[(int)GetRingRating()]++;
        m_star_count[(int)GetEnemyRating()]++;
    }

    static int m_goldStarCount = 0;
    public static int GoldStarCount
    {
        get { return m_goldStarCount; }
        set { m_goldStarCount = value; }
    }

    public static void ResetStarCount()
    {
        // UpdateStarCount never changes m_goldStarCount; only its setter and this reset do.
        m_goldStarCount = 0;
        for(int i = 0; i < m_star_count.Length; i++) {
            m_star_count[i] = 0;
        }
    }

    public static int GetStarCount(enPlayRating star_kind)
    {
        // Returns stars of that tier since the last ResetStarCount; enPlayRating_Count is outside
        // the array.
        return m_star_count[(int)star_kind];
    }
}
