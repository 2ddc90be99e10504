/*
 * Shows the current daily mission from DailyMission.instance as a theme line, a progress gauge for
 * one-day missions and a clear mark. OnEnable only sets a flag, and the next Update runs Restart
 * once. Each time the object is enabled, the display is therefore rebuilt from the mission data as
 * it stands in that frame.
 */
using System.Text;
using UnityEngine;

public class DailyMissionProgress : MonoBehaviour
{
	[SerializeField] private UILabel m_upThemeLabel;		// テーマ
	[SerializeField] private UILabel m_downThemeLabel;		// テーマ
	[SerializeField] private GaugeParts m_gaugeParts;		// ゲージ
	[SerializeField] private UISprite m_clearSprite;		// クリアマーク
	[SerializeField] private UISprite m_allClearSprite;		// オールクリアマーク

	/// <summary>
	/// Set by OnEnable and cleared by the Update that runs Restart, so each enable refreshes the
	/// display exactly once.
	/// </summary>
	private bool	m_onRunning;	// 稼働状態
	#region 機能関数

    #region クラス内使用

	/// <summary>
	/// 起動
	/// </summary>
	private void Awake()
	{

	}

	
	/// <summary>
	/// 更新処理
	/// </summary>
	private void Update()
	{
		if (m_onRunning)
		{
			Restart();
			m_onRunning = false;
		}
	}


	/// <summary>
	/// 表示
	/// </summary>
	private void OnEnable()
	{
		m_onRunning = true;
	}

	/// <summary>
	/// 表示終了時
	/// </summary>
	private void OnDisable()
	{

	}


    /// <summary>
    /// 情報の取得と設定
    /// </summary>
    void Restart()
    {
		// Expects a DailyMission to have woken already; instance is null before that.
		DailyMission.DailyMissionData data = DailyMission.instance.currentData;
		
		// 設定データ更新
		{
			bool	isComplete	= data.isComplete;
			// A negative id, including the int.MinValue set before any server data, leaves both
			// theme labels empty.
			bool	isSet		= ( 0 <= data.id );
			SetupTheme( isSet, isComplete, data.period, data.type, data.numNeeds );
			// Only one-day missions show the gauge; one-play progress is reset after each failed
			// run, so it has no running total to show.
			bool	isGauge		= ( DailyMission.emPeriod.OneDay == data.period );
			SetupGauge( isGauge, isComplete, data.numCurrent, data.numNeeds );
			SetupClearMark( isComplete );
		}
    }
	
	// テーマの設定
	void SetupTheme(bool enable, bool isComplete, DailyMission.emPeriod period, DailyMission.emType type, long numTarget)
	{
		// お知らせでExcelに記載があるやり方で文字描画します

		// 上下設定クリア
		if (null != m_upThemeLabel)
		{
			m_upThemeLabel.text = string.Empty;
		}
		if (null != m_downThemeLabel)
		{
			m_downThemeLabel.text = string.Empty;
		}

		// 描画に使用するテキストフィールドの選択
		UILabel DrawThemeLabel = null; 
		// A completed mission or a one-day mission uses the upper label, and a pending one-play
		// mission uses the lower one. Both labels are cleared first, so only the chosen label
		// shows text.
		if (isComplete || (period == DailyMission.emPeriod.OneDay))
		{
			DrawThemeLabel = m_upThemeLabel;
		}
		else
		{
			DrawThemeLabel = m_downThemeLabel;
		}

		// 指定場所に描画をする
		if (enable && DrawThemeLabel != null)
		{
			StringBuilder str = new StringBuilder(32);

			switch(type)
			{
			case DailyMission.emType.Score:		str.Append( "DAILYCHALLENGE_SCORE_" );		break;
			case DailyMission.emType.Ring:		str.Append( "DAILYCHALLENGE_RING_" );		break;
			case DailyMission.emType.Pearl:		str.Append( "DAILYCHALLENGE_PEARL_" );		break;
			case DailyMission.emType.Star:		str.Append( "DAILYCHALLENGE_STAR_" );		break;
			case DailyMission.emType.Distance:	str.Append( "DAILYCHALLENGE_DIST_" );		break;
			case DailyMission.emType.Enemy:		str.Append( "DAILYCHALLENGE_ENEMY_" );		break;
			}

			// The key is the type prefix plus 1 for one-play or T for one-day. For example, a
			// one-day ring mission looks up DAILYCHALLENGE_RING_T, with the target as its format
			// argument.
			switch (period)
			{
			case DailyMission.emPeriod.OnePlay:	str.Append( "1" );							break;
			case DailyMission.emPeriod.OneDay:	str.Append( "T" );							break;
			}
			
			StringBuilder sb = new StringBuilder(128);
			sb.AppendFormat( LanguageStrings.First.GetString( str.ToString() ), numTarget);
			DrawThemeLabel.text = sb.ToString();
		}
	}

	// ゲージの設定
	void SetupGauge(bool enable, bool isComplete, long numCurrent, long numTarget)
	{
		// nullキャッチ
		if (m_gaugeParts == null)
		{
			return;
		}
		
		// 設定
		if (enable)
		{
			string setText = string.Empty;
			// A completed mission shows an empty text and a full gauge.
			if (!isComplete)
			{
				// 文字設定
				setText	= LanguageStrings.First.GetString( "DAILYCHALLENGE_NOW" );
				setText	= string.Format(setText, numCurrent, numTarget );
			}
			
			m_gaugeParts.SetText(setText);
			
			// 達成率設定
			float fPrev = 0f;
			float fNext = 1f;
			if (!isComplete)
			{
				// Example: 300 of 1000 gives 0.3, which is passed to Play as the end value with 0
				// as the start.
				fNext = (float)numCurrent / (float)numTarget;
			}
			
			m_gaugeParts.Play(fPrev, fNext);
			
			// ゲージの表示
			m_gaugeParts.gameObject.SetActive(true);
		}
		else
		{
			// ゲージの非表示
			m_gaugeParts.gameObject.SetActive(false);
		}
	}

	// クリアマークの設定
	private void SetupClearMark( bool isClear )
	{
		if( null != m_clearSprite )
		{
			m_clearSprite.enabled = isClear;
		}

		if( null != m_allClearSprite )
		{
			// This component only ever sets the all-clear mark to hidden.
			m_allClearSprite.enabled = false;
		}

	}
	#endregion

	#endregion
}
