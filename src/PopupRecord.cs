/*
 * Fills a statistics popup with a single-run section and a lifetime section, reading values from
 * ServerInterface.PlayerState and PlayerStats tracked stats. Each enum value indexes its name and
 * value label arrays, and numbers are formatted with "{0:N0}" plus an optional "m" suffix.
 * SetContent also sets a flag that makes Update rewrite the play-time row every frame, and
 * pressing OK clears it.
 */
using System;
using UnityEngine;

public class PopupRecord : PopupBase
{
    #region ▼Private Enum
    /// <summary>
    /// Values index the single-run label arrays, and Num, six, sizes them.
    /// </summary>
    private enum OnePlay
    {
        HighScore = 0, // ベストスコア
        MaximumDistance, // 最長走行距離
        RingNum, // リング所持数
        RingCombo, // リンクリコンボ数
        EnemyKillNum, // 敵撃破数
        EnemyKillCombo, //敵撃破コンボ数
        Num
    }

    /// <summary>
    /// Values index the lifetime label arrays.
    /// </summary>
    private enum TotalPlay
    {
        PlayTime = 0, // 合計プレイ時間
        PlayNum, // 走行回数
        TotalRingNum, // 総リング入手数
        TotalDistance, // 走行距離合計
        Num
    }
    #endregion

    private bool m_isUpdate;
    #region ▼Inspector
    [SerializeField]
    private UILabel m_Title;

    [SerializeField]
    private UILabel m_OnePlayTitle;
    [SerializeField]
    private UILabel m_TotalPlayTitle;

    [SerializeField]
    private UILabel[] m_OnePlayName = new UILabel[(int)OnePlay.Num];
    [SerializeField]
    private UILabel[] m_OnePlayValue = new UILabel[(int)OnePlay.Num];

    [SerializeField]
    private UILabel[] m_TotalPlayName = new UILabel[(int)TotalPlay.Num];
    [SerializeField]
    private UILabel[] m_TotalPlayValue = new UILabel[(int)TotalPlay.Num];
    #endregion

    // コンストラクタ ============================================================
    public PopupRecord()
    {
    }

    // インターフェース ============================================================
    public void SetContent()
    {
        SetText(m_Title, LanguageStrings.First.GetString("OPTIONS_RECORD"));

        // Single-run rows mix server-side best values with counters from this PlayerStats
        // snapshot.
        PlayerStats.Stats currentStats = PlayerStats.GetCurrentStats();

        // 1プレイ
        SetText(m_OnePlayTitle, LanguageStrings.First.GetString("STATS_SINGLERUN_HEADER"));

        SetOnePlayName(OnePlay.HighScore, "STATS_BESTSCORE");
        SetOnePlayValue(OnePlay.HighScore, "{0:N0}", string.Empty, ServerInterface.PlayerState.m_totalHighScore);

        SetOnePlayName(OnePlay.MaximumDistance, "STATS_BESTRUN");
        // The distance is truncated to an int before formatting, so 1234.9 shows as "1,234m" under
        // a culture using commas.
        SetOnePlayValue(OnePlay.MaximumDistance, "{0:N0}", "m", 
            (int)ServerInterface.PlayerState.m_maxDistance);
        
        SetOnePlayName(OnePlay.RingNum, "STATS_RINGSBANKED");
        // Tracked stats are read by casting the TrackedStats member to an array index.
        SetOnePlayValue(OnePlay.RingNum, "{0:N0}", string.Empty, currentStats.m_trackedStats[(int)PlayerStats.TrackedStats.BankedRings]);

        SetOnePlayName(OnePlay.RingCombo, "STATS_RINGSTREAK");
        SetOnePlayValue(OnePlay.RingCombo, "{0:N0}", string.Empty, currentStats.m_trackedStats[(int)PlayerStats.TrackedStats.RingStreak]);

        SetOnePlayName(OnePlay.EnemyKillNum, "STATS_ENEMIESKILLED");
        SetOnePlayValue(OnePlay.EnemyKillNum, "{0:N0}", string.Empty, currentStats.m_trackedStats[(int)PlayerStats.TrackedStats.KillEnemy]);

        SetOnePlayName(OnePlay.EnemyKillCombo, "STATS_ENEMYCOMBO");
        SetOnePlayValue(OnePlay.EnemyKillCombo, "{0:N0}", string.Empty, currentStats.m_trackedStats[(int)PlayerStats.TrackedStats.EnemyStreak]);


        PlayerStats.Stats totalPlayStats = PlayerStats.GetCurrentStats();

        SetText(m_TotalPlayTitle, LanguageStrings.First.GetString("STATS_LIFETIME_HEADER"));

        SetTotalPlayName(TotalPlay.PlayTime, "STATS_GAMEPLAYTIME");
        // Play time bypasses the value formatter because GetPlayedTime already returns an hh:mm:ss
        // string.
        SetText(m_TotalPlayValue[(int)TotalPlay.PlayTime], GetPlayedTime());

        SetTotalPlayName(TotalPlay.PlayNum, "STATS_NUMBERRUNS");
        SetTotalPlayValue(TotalPlay.PlayNum, "{0:N0}", string.Empty, totalPlayStats.m_trackedStats[(int)PlayerStats.TrackedStats.CompletedRuns]);

        SetTotalPlayName(TotalPlay.TotalRingNum, "STATS_TOTALRINGS");
        SetTotalPlayValue(TotalPlay.TotalRingNum, "{0:N0}", string.Empty, totalPlayStats.m_trackedStats[(int)PlayerStats.TrackedStats.TotalRings]);

        
        SetTotalPlayName(TotalPlay.TotalDistance, "STATS_TOTALDISTANCE");
        SetTotalPlayValue(TotalPlay.TotalDistance, "{0:N0}", "m", 
            (int)ServerInterface.PlayerState.m_totalDistance);

        m_isUpdate = true;
    }

    private string GetPlayedTime()
    {
        // The TrainTime stat is multiplied by 100 and taken as milliseconds, so each unit is 100
        // ms; seconds since the last save, truncated to whole seconds, are added on top.
        double playingTime = PlayerStats.GetCurrentStats().m_trackedStats[(int)PlayerStats.TrackedStats.TrainTime]*100.0;
        TimeSpan span = TimeSpan.FromMilliseconds(playingTime).Add(TimeSpan.FromSeconds((int)PlayerStats.GetSecondsFromLastSaved()));

        // Days are folded into hours so long totals keep counting past 24, e.g. 1 day 3 h 5 min 9
        // s prints "27:05:09"; D2 pads to two digits but allows more.
        string hours = ((span.Days * 24) + span.Hours).ToString("D2");
        string minutes = span.Minutes.ToString("D2");
        string seconds = span.Seconds.ToString("D2");

        // Example: a stat of 36000 is 3,600,000 ms, one hour, and 65 seconds since the save make
        // "01:01:05".
        return hours + ":" + minutes + ":" + seconds;
    }

    /// <summary>Nameのname系の設定ラベル名文字列</summary>
    private void SetOnePlayName(OnePlay type, string textId)
    {
        if (m_OnePlayName != null) {
            int index = (int)type;
            // If the lookup returns an empty string, SetText hides the label.
            string text = LanguageStrings.First.GetString(textId);
            SetText(m_OnePlayName[index], text);
        }
    }

    /// <summary>Nameのname系の設定ラベル名文字列に一致するvalue系の数値を代入</summary>
    private void SetOnePlayValue(OnePlay type, string format, string unit, int num)
    {
        if (m_TotalPlayValue != null) {
            int index = (int)type;
            // The unit is appended after formatting, e.g. 500 with "m" becomes "500m".
            string text = string.Format(format, num) + unit;
            SetText(m_OnePlayValue[index], text);
        }
    }

    /// <summary>Nameのname系の設定ラベル名文字列</summary>
    private void SetTotalPlayName(TotalPlay type, string textId)
    {
        if (m_TotalPlayName != null) {
            int index = (int)type;
            string text = LanguageStrings.First.GetString(textId);
            SetText(m_TotalPlayName[index], text);
        }
    }

    /// <summary>Nameのname系の設定ラベル名文字列に一致するvalue系の数値を代入</summary>
    private void SetTotalPlayValue(TotalPlay type, string format, string unit, int num)
    {
        if (m_OnePlayValue != null) {
            int index = (int)type;
            string text = string.Format(format, num) + unit;
            SetText(m_TotalPlayValue[index], text);
        }
    }

    private void SetText(UILabel label, string text)
    {
        if (label != null) {
            // Only an exactly empty string hides the label; a null text is still assigned and
            // shown.
            if (text != string.Empty) {
                label.text = text;
                label.active = true;
            }
            else {
                label.active = false;
            }
        }
    }

    private void Update()
    {
        // Re-reads the stats and the seconds since the last save every frame, so the shown time
        // ticks forward.
        if(m_isUpdate)
        {
            SetTotalPlayName(TotalPlay.PlayTime, "STATS_GAMEPLAYTIME");
            SetText(m_TotalPlayValue[(int)TotalPlay.PlayTime], GetPlayedTime());
        }
    }

    protected override void Trigger_OkButton()
    {
        base.Trigger_OkButton();

        // Clearing the flag after the base OK handling stops the per-frame refresh.
        m_isUpdate = false;
    }
}
