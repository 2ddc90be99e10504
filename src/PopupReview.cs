/*
 * Drives a review request: a message popup asks for a review, its OK button sends a server notice,
 * and once the popup hides it waits for the server reply, opens the review page and then shows
 * each returned present in its own reward popup. m_isSending serves two phases, first waiting for
 * the server reply and then waiting for each reward popup to close. Closing the popup instead
 * skips all of this.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Belletra;

public class PopupReview : MonoBehaviour
{
    // シングルトン
    private static PopupReview s_instance = null;
    public static PopupReview Instance
    {
        get
        {
            return s_instance;
        }
    }

    private List<ServerPresentState> m_presentList; // NEWPRESENT

    private int m_presentCount;

    private bool m_isSending, m_isCancel; // bool型は初期化で値がfalseとなる

    /// <summary>
    /// The last instance to run Start becomes the singleton; Instance stays null before that.
    /// </summary>
    private void Start()
    {
        s_instance = this;

        // The handlers for these events are the Event_ methods below, named after them.
        EventDispatch.RegisterInterest("ServerSendReviewNotice_Succeeded", this);
        EventDispatch.RegisterInterest("ServerSendReviewNotice_Failed", this);
    }

    /// <summary>レビュー促進ポップアップ作成</summary>
    public void CreatePopup()
    {
        PopupMessage popup = PopupBase.Create<PopupMessage>(DialogStack.Type.MessagePopup);

        string text = LanguageStrings.First.GetString("REVIEW_POPUP");
        popup.SetMessageContent(text);

        popup.TriggerOkButton = Trigger_OkButton;
        popup.TriggerCloseButton = Trigger_CloseButton;
        popup.TriggerOnHidden = Trigger_OnHidden;

        // 初期化
        m_presentList = null;
        // Resetting here clears anything left over from an earlier popup.
        m_isSending = m_isCancel = false;
        m_presentCount = 0;
    }

    private void Trigger_OkButton()
    {
        m_isSending = true;
        EventDispatch.GenerateEvent("ServerSendReviewNotice");
    }

    private void Trigger_CloseButton()
    {
        m_isCancel = true;
        MenuTutorialSystem.Instance.UpdateComplete(Constants.Tutorial.emId._22); // プレゼントの受取率の関しては1回しか受けとれないのでチュートリアル終了させる
    }

    /// <summary>レビュー促進メッセージ送信成功イベント(1回のメッセージで1回のみのプレゼント受け取り)</summary>
    private void Event_ServerSendReviewNotice_Succeeded(ServerPlayerState playerState,
                                              List<ServerPresentState> presentList)
    {
        m_presentList = presentList;

        MenuTutorialSystem.Instance.UpdateComplete(Constants.Tutorial.emId._22);

        m_isSending = false;
    }

    /// <summary>A refused notice gives no presents; the wait for the reply ends.</summary>
    private void Event_ServerSendReviewNotice_Failed(ServerInterface.StatusCode statusCode)
    {
        // An empty list, rather than null, lets the reward loop in WaitSending end at once.
        m_presentList = new List<ServerPresentState>();
        m_isSending = false;
    }

    private void Trigger_OnHidden()
    {
        // A declined review opens nothing and shows no rewards.
        if(!m_isCancel)
        {
            StartCoroutine(WaitSending());
        }
    }

    // 送信待ち
    private IEnumerator WaitSending()
    {
        // If the reply arrived before the popup hid, the waiting dialog is skipped entirely.
        if(m_isSending)
        {
            DialogContent_ServerInfo.Display(DialogContent_ServerInfo.Type.WaitingForServer);
            while(m_isSending)
            {
                yield return null;
            }

            // 「何かと連絡しています」を閉じる
            GuiTrigger dialog = DialogStack.GetDialogTrigger(DialogStack.Type.ServerInfo);
            DialogStack.HideDialog();
            // Waits until the server-info dialog is no longer visible before opening the review
            // page.
            while (dialog.Visible)
            {
                yield return null;
            }
        }

        OpenReview();

        // プレゼント表示
        m_presentCount = 0;
        // Each reward popup sets m_isSending again and its hidden trigger clears it, so popups
        // appear one at a time in list order.
        while(OpenPopupReward())
        {
            while (m_isSending)
            {
                yield return null;
            }
        }

        m_presentList = null;
    }

    private void OpenReview()
    {
        string url = LanguageStrings.First.GetString("REVIEW_URL_ANDROID");
        Application.OpenURL(url);
    }

    private bool OpenPopupReward()
    {
        if(m_presentCount < m_presentList.Count)
        {
            int itemId = m_presentList[m_presentCount].m_itemId;
            int num = m_presentList[m_presentCount].m_num;
            
            // The counter advances before the popup opens, so the next call moves on to the
            // following present.
            m_presentCount++;

            PopupReward popup = PopupBase.Create<PopupReward>(DialogStack.Type.RewardPopup);

            string text = DataMediator.MakeAcquiredMessage(itemId, num);
            popup.SetContent(itemId, text, num);

            popup.VisibleOkButton = true;
            popup.VisibleCloseButton = false;
            popup.VisibleBackButton = false;

            popup.TriggerOnHidden = Trigger_OnHiddenReward;

            m_isSending = true;

            return true;
        }
        return false;
    }

    private void Trigger_OnHiddenReward()
    {
        m_isSending = false;
    }
}
