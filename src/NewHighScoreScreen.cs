/*
 * A results chain step shown only when a new high score was achieved; otherwise it hands off to
 * the next screen and returns that screen's result. When shown, it unblocks the share button and
 * writes the final score. After one second it shows the badge and selects the new-score share
 * type. Sharing goes through a timeline dialog, and a successful share blocks the button again so
 * the score is shared once.
 */
using UnityEngine;
using System.Collections;

public class NewHighScoreScreen : ResultsFlowScreen 
{
    [SerializeField] private UILabel m_newHighScore;
    
    [SerializeField] private NewHighScoreBadge m_newScoreBadge;
    
    [SerializeField] private GuiButtonBlocker m_shareButtonBlocker;
	
	public override bool ShowScreen()
    {
        bool result;

        if (ScoreTracker.HighScoreAchived)
        {
            result = base.ShowScreen();

            // ハイスコア共有ボタンの解除
            m_shareButtonBlocker.Blocked = false;

            StartCoroutine( DoScreenFlow() );
        }
        else
        {
            result = m_nextScreen.ShowScreen();
        }
		return result;
	}

    private IEnumerator DoScreenFlow()
    {
        // スコア表示
        m_newHighScore.text = LanguageUtils.FormatNumber(ScoreTracker.FinalScore);

        // バッジ表示
        yield return new WaitForSeconds(1.0f);
        m_newScoreBadge.ShowBadge();

        MenuShareWithFriends.s_shareType = MenuShareWithFriends.ShareType.NewScore;
    }

	// Called when the upgrade guest card is pressed on the screen
	private void Trigger_UpgradeGuestNewScore(GameObject callerObject)
	{
        // guest logic

        if (SocialPlatform.IsGuest)
        {
            SocialPlatform.LoginUpgradeGuest(true);
            return;
        }

        // Signed-in players confirm the share through a timeline dialog, which WaitTimeline polls
        // each frame until it reports finished.
        StartCoroutine(WaitTimeline());
    }

    IEnumerator WaitTimeline()
    {
        Timeline.Instance.CallDialog("DIALOG_FRIEND_MESSAGE_CONFIRM_SHARE_SCORE_BODY",
            SocialPlatform.TimelineType.HighScore, null);

        while (Timeline.Instance.IsFinish == false)
        {
            yield return null;
        }

        if (Timeline.Instance.IsSuccess)
        {
            // ハイスコア共有ボタンのブロック
            m_shareButtonBlocker.Blocked = true;
        }
    }

    /// <summary>
    /// 次の画面への遷移
    /// </summary>
    public override void Trigger_ShowNextResultsScreen()
    {
        // レビューチュートリアル中なら、レビューチュートリアル開始
        if (MenuTutorialSystem.Instance.IsDone(Belletra.Constants.Tutorial.emId._9) & !MenuTutorialSystem.Instance.IsDone(Belletra.Constants.Tutorial.emId._22))
        {
            // ポップアップ表示
            PopupReview.Instance.CreatePopup();
        }
        else
        {
            // Reached only outside the review tutorial window. When tutorial _9 is done but _22 is
            // not, the review popup opens instead, the base is not called, touch stays enabled and
            // this screen stays in place.
            base.Trigger_ShowNextResultsScreen();
        }
    }
};
