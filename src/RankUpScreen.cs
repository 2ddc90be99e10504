/*
 * A results chain step that shows a rank-up against the entry the player just passed, then offers
 * to message that player. ShowScreen skips guests; otherwise it registers for ranking and message
 * events and starts CheckRankUp. CheckRankUp waits for the leaderboard refresh, decides whether
 * the rank rose and fetches the entry at the grade just after the player's. DoRankUp then loads
 * avatars, fills labels, plays the panel animations in order and reveals the share panel. Sharing
 * runs through a confirm dialog, RegisterRankupMessage and the m_state flags, which DoResult polls
 * to report the outcome.
 */
using UnityEngine;
using System.Collections;

public class RankUpScreen : ResultsFlowScreen 
{
    [SerializeField] private Texture2D m_defaultAvatar;

    [SerializeField] private LeaderboardListItemProperties m_rankUp;

    [SerializeField] private LeaderboardListItemProperties m_rankDown;

    [SerializeField] private GameObject m_resultsPanel;

    [SerializeField] private GameObject m_newRankPanel;

    [SerializeField] private GameObject m_socialisePanel;

    [SerializeField] private NewHighScoreBadge m_newScoreBadge;

    [SerializeField] private GuiButtonBlocker m_shareButtonBlocker;

    /// <summary>
    /// The entry at grade m_grade + 1 from the latest successful query; it stays null when the
    /// query returns no entries.
    /// </summary>
    private SocialPlatform.Ranking m_friendRanking = null;

    /// <summary>
    /// True while a ranking query is awaited; it is cleared by the success handler or by closing
    /// the network error dialog.
    /// </summary>
    private bool m_isQueryRanking = false;

    /// <summary>
    /// Set by the failure handler, which makes the query loops send the query again.
    /// </summary>
    private bool m_isErrorRanking = false;

    /// <summary>
    /// Bit flags for the share message: the message events set Success and Faild, the confirm
    /// dialog's cancel sets Cancel, and assigning Init clears them all.
    /// </summary>
    [System.Flags]
    private enum State
    {
        Init    = 0,
        Success = 1 << 0, // 0x0001
        Faild   = 1 << 1, // 0x0002
        Cancel  = 1 << 2, // 0x0004
    }

    private State m_state = State.Init;

    /// <summary>
    /// メニュー表示決定
    /// </summary>
    public override bool ShowScreen()
    {
        /* 共有ボタンの解除 */
        m_shareButtonBlocker.Blocked = false;
        // Cleared so that a ranking from an earlier showing cannot force a rank-up or name a
        // friend.
        m_friendRanking = null;

        m_isFinish = false;
        if (SocialPlatform.IsGuest)
        {
            // Guests skip this screen. The method returns true on both paths because CheckRankUp
            // decides later whether this screen or its successor is shown.
            m_nextScreen.ShowScreen();
        }
        else
        {
            // The event names match the Event_ handlers below and must stay paired with
            // UnregisterInterest.
            RegisterInterest();

            StartCoroutine(CheckRankUp());
        }
        return true;
    }

    private void RegisterInterest()
    {
        EventDispatch.RegisterInterest("QueryRankingSuccess", this);
        EventDispatch.RegisterInterest("QueryRankingFaild", this);
        EventDispatch.RegisterInterest("OnInfoDialogClosed", this);

        EventDispatch.RegisterInterest("RankupMessageSuccess", this);
        EventDispatch.RegisterInterest("RankupMessageFailed", this);
    }

    private void UnregisterInterest()
    {
        EventDispatch.UnregisterInterest("QueryRankingSuccess", this);
        EventDispatch.UnregisterInterest("QueryRankingFaild", this);
        EventDispatch.UnregisterInterest("OnInfoDialogClosed", this);

        EventDispatch.UnregisterInterest("RankupMessageSuccess", this);
        EventDispatch.UnregisterInterest("RankupMessageFailed", this);
    }

    bool m_isFinish = false;
    /// <summary>
    /// Acts on every second notification: the first only sets m_isFinish, and the second drops both
    /// avatar textures, unloads player images and unregisters the events. ShowScreen resets
    /// m_isFinish so each showing starts from the first notification.
    /// </summary>
    private void OnTweenFinished()
    {
        if (!m_isFinish)
        {
            m_isFinish = true;
        }
        else
        {
            m_rankUp.AvatarTexture.mainTexture = null;
            m_rankDown.AvatarTexture.mainTexture = null;

            PlayerImageManager.Instance.Unload();

            UnregisterInterest();

            m_isFinish = false;
        }
    }

    private IEnumerator CheckRankUp()
    {
        // メニューまでので待ち
        while (MenuLeaderboard.IsFinishRefresh() == false)
        {
    		yield return null;
    	}

        // A positive grade change counts as a rank-up.
        bool isRankUp = ServerInterface.MyLeaderboardEntry.m_gradeChanged > 0;

        // For an entry coming from out of rank, any entry found just after the player's grade also
        // counts as a rank-up.
        if (ServerInterface.MyLeaderboardEntry.m_isFromOutofRank)
        {
            // 前のユーザー情報取得
            do
            {
                m_isQueryRanking = true;
                m_isErrorRanking = false;

                // A failed query sets m_isErrorRanking and opens an error dialog. Closing that
                // dialog clears m_isQueryRanking, so the inner wait ends and the outer loop sends
                // the query again, for as long as queries keep failing.
                SocialPlatform.QueryRanking(ServerInterface.MyLeaderboardEntry.m_grade + 1, 1, true);

                while (m_isQueryRanking)
                {
                    yield return null;
                }
            } while (m_isErrorRanking);

            if (m_friendRanking != null)
            {
                isRankUp = true;
            }
        }

        if (!isRankUp)
        {
            UnregisterInterest();
            // This unregistration pairs with the registration made in ShowScreen, because this
            // path never shows the screen.
            m_nextScreen.ShowScreen();
        }
        else
        {
            // The screen is shown only after the decision, so a non-rank-up never displays it.
            base.ShowScreen();
            StartCoroutine(DoRankUp());
        }
    }

    private IEnumerator DoRankUp()
    {
        m_rankUp.gameObject.SetActiveRecursively(true);
        m_rankDown.gameObject.SetActiveRecursively(true);

        /* ロード画像　*/

        // 上のユーザー情報
        ServerLeaderboardEntry myLeaderboardEntry = ServerInterface.MyLeaderboardEntry;
        // The default texture shows until the loader's callback replaces it with the player's
        // avatar.
        m_rankUp.AvatarTexture.mainTexture = PlayerImageManager.Instance.DefaultTexture;

        PlayerImageManager.Instance.Load( myLeaderboardEntry.m_hspId, myLeaderboardEntry.m_url,
            (string url, Texture2D tex) =>
            {
                m_rankUp.AvatarTexture.mainTexture = tex;
            }
        );
        
        // 前のユーザー情報
        if (m_friendRanking == null)
        {
            // Queries only if CheckRankUp did not already find the entry, using the same retry
            // loop.
            do 
            {
                m_isQueryRanking = true;
                m_isErrorRanking = false;

                SocialPlatform.QueryRanking(myLeaderboardEntry.m_grade + 1, 1, true);

                while (m_isQueryRanking)
                {
                    yield return null;
                }
            } while (m_isErrorRanking);
        }

        // 上のユーザーのロード完了
        while (m_rankUp.AvatarTexture.mainTexture == null)
        {
            yield return null;
        }
        
        m_rankDown.AvatarTexture.mainTexture = PlayerImageManager.Instance.DefaultTexture;

        // An empty query result leaves m_friendRanking null: then no one shows below.
        if (m_friendRanking != null)
        {
        PlayerImageManager.Instance.Load( m_friendRanking.m_memberNo.ToString(), m_friendRanking.m_url,
            (string url, Texture2D tex) =>
            {
                m_rankDown.AvatarTexture.mainTexture = tex;
            }
        );
        }

        // ここまでロード取得で待ってもらう

        // 表示させない 
        m_newRankPanel.SetActiveRecursively(false);
        m_socialisePanel.SetActiveRecursively(false);

        /* 文字列情報 */
        // 上のユーザー(自分)
        m_rankUp.ScoreLabel.text = LanguageUtils.FormatNumber(ScoreTracker.FinalScore);
        m_rankUp.NameLabel.text = myLeaderboardEntry.m_name;
        // The rank labels first show the old ranks and are swapped after the new rank animation.
        // For example, with m_grade 5 and m_gradeChanged 2, the player first shows 7 and the
        // friend 5, then the player shows 5 and the friend 6.
        m_rankUp.RankLabel.text = ( myLeaderboardEntry.m_grade + myLeaderboardEntry.m_gradeChanged ).ToString();

        // 前のユーザー
        if (m_friendRanking != null)
        {
        m_rankDown.ScoreLabel.text = LanguageUtils.FormatNumber(m_friendRanking.m_score);
        m_rankDown.NameLabel.text = m_friendRanking.m_name;
        m_rankDown.RankLabel.text = myLeaderboardEntry.m_grade.ToString();
        }
        else
        {
            // With no entry found, the lower row is hidden and keeps its default avatar.
            m_rankDown.gameObject.SetActiveRecursively(false);
        }
        
        // フレンドのアバター読み込みが終了したら表示遷移をかける
        while (m_rankDown.AvatarTexture.mainTexture == null)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.3f);
    
        // チュートリアル中確認
        if (!MenuTutorialSystem.Instance.IsDone( Belletra.Constants.Tutorial.emId._12 ))
        {
            string message = LanguageStrings.First.GetString("DIALOG_NICKNAME");
            PopupMessage dialog = PopupBase.Create<PopupMessage>(DialogStack.Type.MessagePopup);
            dialog.SetContent(message, true, false, false, false, false);

            GuiTrigger dialogGuiTrigger = DialogStack.GetDialogTrigger(DialogStack.Type.MessagePopup);

            // Waits at least one frame, then until the message dialog's trigger is idle, before
            // marking tutorial _12 complete, so the notice appears only once.
            do
            {
                yield return null;
            }
            while (!dialogGuiTrigger.Idling);
            
            MenuTutorialSystem.Instance.UpdateComplete( Belletra.Constants.Tutorial.emId._12 );
        }

        // チェック完了後に表示
        m_newRankPanel.SetActiveRecursively(true);
        // The badge is hidden here and shown again after the results panel animation.
        m_newScoreBadge.gameObject.SetActiveRecursively(false);

        // The animations run one after another, new rank panel first and results panel second,
        // each polled until isPlaying is false.
        Animation anim = m_newRankPanel.GetComponent<Animation>();
        anim.Play();
        while (anim.isPlaying)
        {
            yield return null;
        }
        
        
        m_rankUp.RankLabel.text = myLeaderboardEntry.m_grade.ToString();
        m_rankDown.RankLabel.text = (myLeaderboardEntry.m_grade + 1).ToString();

        anim = m_resultsPanel.GetComponent<Animation>();
        anim.Play();
        while (anim.isPlaying)
        {
            yield return null;
        }
        
        m_newScoreBadge.ShowBadge();

        // The share tells the overtaken friend, so it shows only when there is one.
        if (m_friendRanking != null)
        {
        m_socialisePanel.SetActiveRecursively(true);
        anim = m_socialisePanel.GetComponent<Animation>();
        anim.Play();
        }
    }
    
    
    // ここから共有ボタン

    private void Start()
    {
    }

    /// <summary>
    /// Takes only the first entry. An empty list still ends the wait but leaves m_friendRanking
    /// unchanged, which is null after ShowScreen.
    /// </summary>
    private void Event_QueryRankingSuccess( System.Collections.Generic.List<SocialPlatform.Ranking> ranking )
    {
        m_isQueryRanking = false;
        if (ranking.Count > 0)
        {
            m_friendRanking = ranking[0];
        }
    }

    private void Event_QueryRankingFaild()
    {
        m_isErrorRanking = true;

        // エラーダイアログ生成
        string message = LanguageStrings.First.GetString("ERROR_NETWORK");

        PopupMessage dialog = PopupBase.Create<PopupMessage>(DialogStack.Type.MessagePopup);
        dialog.SetMessageContent(message);

        // Both OK and close raise OnInfoDialogClosed with NetworkError, which releases the waiting
        // query loop so it can retry.
        dialog.TriggerOkButton = dialog.TriggerCloseButton = delegate()
        {
	        DialogContent_GeneralInfo.Type type = DialogContent_GeneralInfo.Type.NetworkError;
	        EventDispatch.GenerateEvent("OnInfoDialogClosed", type);
        };
    }

    private void Event_OnInfoDialogClosed( DialogContent_GeneralInfo.Type type )
    {
        if (type == DialogContent_GeneralInfo.Type.NetworkError)
        {
            // データ取得中であれば取得解除
            if (m_isQueryRanking)
            {
                // Ending the wait here is what lets the loops see m_isErrorRanking and send the
                // query again.
                m_isQueryRanking = false;
            }
        }
    }


    /// <summary>
    /// Called when the upgrade guest card is pressed on the screen.
    /// </summary>
    /// <param name="callerObject">Caller object.</param>
    private void Trigger_UpgradeGuestNewRank(GameObject callerObject)
    {
        // guest logic
        if (SocialPlatform.IsGuest)
        {
            SocialPlatform.LoginUpgradeGuest(true);
            return;
        }

        // With the talk setting off, an attention message shows instead and nothing is sent.
        if (SettingParam.Instance.talkFlag)
        {
            // ダイアログ表示
            PopupMessage dialog = PopupBase.Create<PopupMessage>(DialogStack.Type.MessagePopup);
            string format = LanguageStrings.First.GetString("DIALOG_FRIEND_MESSAGE_CONFIRM_SHARE_RANK_BODY");
            // The friend's name replaces {0} by plain string replacement; this needs
            // m_friendRanking to be set.
            format = format.Replace( "{0}", m_friendRanking.m_name );
            dialog.SetAcceptCancelContent(format, true);
            dialog.TriggerOkButton = Event_FriendMessageConfirmShareNewRankOK;
            dialog.TriggerBackButton = dialog.TriggerCloseButton = Event_FriendMessageConfirmShareNewRankCancel;
            dialog.TriggerOnHidden = Event_OnCloseFriendMessageConfirmShareNewRank;
        }
        else
        {
            string message = LanguageStrings.First.GetString("ATTENTION_TALK_OFF");
            PopupMessage dialog = PopupBase.Create<PopupMessage>(DialogStack.Type.MessagePopup);
            dialog.SetMessageContent(message);
        }
    }

    /// <summary>
    /// Clears every flag, including a Cancel left by an earlier cancel, before sending, so DoResult
    /// waits only on this message's outcome.
    /// </summary>
    private void Event_FriendMessageConfirmShareNewRankOK()
    {
        // 警告メッセージ送信
        m_state = State.Init;
        SocialPlatform.RegisterRankupMessage(m_friendRanking.m_memberNo, ServerInterface.MyLeaderboardEntry.m_name);
    }

    private void Event_FriendMessageConfirmShareNewRankCancel()
    {
        // Sets Cancel so the hidden handler skips DoResult; the bit stays set until the next OK.
        m_state = (State)Utils.BitOn((int)m_state, (int)State.Cancel);
    }

    private void Event_OnCloseFriendMessageConfirmShareNewRank()
    {
        // Runs when the confirm dialog hides, after OK or cancel, and starts DoResult only when
        // the dialog was not cancelled.
        if (!Utils.IsBitOn((int)m_state, (int)State.Cancel))
        {
            // 処理終了を待って、表示
            StartCoroutine(DoResult());
        }
    }

    private IEnumerator DoResult()
    {
        // 表示を早い目に飛ばすために1フレ待ってから
        yield return null;

        // The non-short-circuit & evaluates both tests; the loop waits each frame until either
        // Success or Faild is set.
        while (  !Utils.IsBitOn((int)m_state, (int)State.Success) & 
                 !Utils.IsBitOn((int)m_state, (int)State.Faild) )
        {
            yield return null;
        }

        // メッセージ
        string message = null;
        if (Utils.IsBitOn((int)m_state, (int)State.Success))
        {
            message = LanguageStrings.First.GetString("DIALOG_SUCCESS_MESSAGE_BODY");
        }
        else
        {
            message = LanguageStrings.First.GetString("ERROR_NETWORK");
        }

        // ダイアログ表示
        PopupMessage dialog = PopupBase.Create<PopupMessage>(DialogStack.Type.MessagePopup);
        dialog.SetMessageContent(message);
    }

    private void Event_RankupMessageSuccess()
    {
        m_state = (State)Utils.BitOn((int)m_state, (int)State.Success);
        
        // 共有ボタンブロック
        m_shareButtonBlocker.Blocked = true;
    }

    private void Event_RankupMessageFailed(SocialPlatform.SPError error)
    {
        m_state = (State)Utils.BitOn((int)m_state, (int)State.Faild);
    }
};
