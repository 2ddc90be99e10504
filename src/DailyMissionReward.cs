/*
 * Runs one step of the results flow: it shows its page only when the last run has just completed
 * the daily mission, and otherwise goes straight to the next screen. Closing the page after it was
 * shown continues to the next screen; any other close calls MenuStack.MoveToPage with no page.
 */
using UnityEngine;

using Belletra;

// デイリーミッション完了報酬
public class DailyMissionReward : ResultsFlowScreen
{
	/// <summary>
	/// コンストラクタ
	/// </summary>
    public DailyMissionReward()
    {

    }

    /// <summary>
    /// 画面表示
    /// </summary>
    public override bool ShowScreen()
    {
		DailyMission.DailyMissionData data = DailyMission.instance.currentData;
		bool bComplete = data.isJustComplete;
		if (bComplete)
		{
			base.ShowScreen();
			// Records that the page was shown, so that Trigger_ClosePage continues the flow
			// instead of leaving the menu stack.
			m_requestResetOnClose = true;
		}
		else
		{
			m_nextScreen.ShowScreen();
		}

        return true;
    }

    /// <summary>
    /// 画面を閉じたときの処理
    /// </summary>
    private void Trigger_ClosePage()
    {
		if( m_requestResetOnClose)
		{
			m_nextScreen.ShowScreen();
			m_requestResetOnClose = false;
		}
		else
		{
			MenuStack.MoveToPage(null, false);
		}
    }

    /// <summary>
    /// ゲームのリセット
    /// </summary>
    private void ResetGame()
    {
        GameState.RequestReset(GameState.Mode.Menu);
        PropertyStore.Save();
    }
    
	private bool m_requestResetOnClose = false;
}
