/*
 * Shows a game-over hint chosen from the static CauseOfDeath, then moves to the next results
 * screen after a two-second wait. ShowScreen builds a text key from the cause, splits the text
 * into a label and an icon name, and starts the timer. Update counts the timer down.
 */
using UnityEngine;

/// <summary>
/// ゲームオーバーの原因、対処法の表示
/// </summary>
public class MenuGameOverHint : ResultsFlowScreen
{
	// 何秒ウェイトを挟むか
	private const float WAIT_TIME = 2.0f ;
	
	/// <summary>
	/// ゲームオーバーの原因
	/// </summary>
	public enum eCauseOfDeath
	{
		None = 0 ,
		FALL = 1 ,  // 落下ザクザク
		NOJUMP = 2 , // ジャンプ
		NOSPIN = 3 , // しゃがみ
		NOTURN = 4 , // リング救済
		NORING = 5 , // 出会い
		NOTAP = 6 ,  // タップ
		POT = 7 ,    // 落下全般
	}
	
	// 死亡原因
	private static eCauseOfDeath s_causeOfDeath = eCauseOfDeath.None;

	public static eCauseOfDeath CauseOfDeath
	{
		get
		{
			return s_causeOfDeath ;
		}
		set
		{
			s_causeOfDeath = value ;
		}
	}
	
	/// <summary>
	/// ゲームオーバー時全体流用をしているため、
	/// そのたびに死亡原因を初期化してください
	/// </summary>
	public static void InitCauseOfDeath()
	{
		s_causeOfDeath = eCauseOfDeath.None ;
	}
	
	// ラベル
	[SerializeField]
	private UILabel m_hintLabel = null ;
	
	// 画像
	[SerializeField]
	private UISprite m_hintImage = null ;
	
	// 経過時間
	float m_timer = 0.0f ;
	
	/// <summary>
	/// 表示する
	/// </summary>
	/// <returns></returns>
	public override bool ShowScreen ()
	{
		// An unset cause falls back to POT, so a hint key is always built.
		if (s_causeOfDeath == eCauseOfDeath.None)
		{
			s_causeOfDeath = eCauseOfDeath.POT ;
		}
		
		// The enum name becomes part of the key; for example, NOJUMP gives GAMEOVER_HINT_NOJUMP.
		string stringKey = "GAMEOVER_HINT_" + s_causeOfDeath.ToString() ;
		string hintText = LanguageStrings.First.GetString( stringKey ) ;
		
		string spriteName ;
		string label ;
		
		// ヒント文の分析
		LoadingScreenHints.GetHintIconLabel(hintText, out label, out spriteName) ;
		
		// ラベルの変更
		m_hintLabel.text = label ;
		
		// アイコンの変更
		m_hintImage.spriteName = spriteName ;
		
		// タイマースタート
		m_timer = WAIT_TIME ;
		
		return base.ShowScreen ();
	}
	
	// 更新
	void Update()
	{
		// ウェイト残り時間
		if (m_timer > 0.0f)
		{
			// ウェイト減少
			m_timer -= IndependantTimeDelta.DeltaPauseLogin ;
			// 時間がなくなったら次の画面へ
			if (m_timer <= 0.0f)
			{
				// Fires once per ShowScreen. The timer is decremented by
				// IndependantTimeDelta.DeltaPauseLogin only while it is positive, so it stops at
				// zero until ShowScreen resets it.
				Trigger_ShowNextResultsScreen();
				EventDispatch.GenerateEvent("OnGameOverHintOut");
			}
		}
	}
}
