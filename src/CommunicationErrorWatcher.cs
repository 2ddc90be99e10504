/*
 * Watches network requests and asset-bundle downloads for failures, turns them into bits of a
 * combined error state, shows a matching error dialog, and after the player presses a button runs
 * a recovery sequence before clearing the state. Update polls the watch list each frame through
 * UpdateWatchList. CheckWatchListState then merges any new bits into m_errorState, moves every
 * watched entry into m_reloadList and starts Coroutine_PreWaiting, which waits for the login menu
 * to go idle and then calls DisplayErrorDialog. The dialog button starts Coroutine_BeginTreatment;
 * it sets m_executing so polling pauses, then resets the game, reruns login, reloads required data
 * or resends the saved requests, depending on the bits. Server success and failure events only
 * mark the current request finished, while login-flow and required-data events feed flag entries
 * into the watch list. While the dialog is up, buttons are blocked and TimeScaler.SystemScale is
 * held at zero.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Belletra;

public class CommunicationErrorWatcher : MonoBehaviour
{
    #region Internal Types

    /// <summary>
    /// Bit flags combined into one error state. NONE is 0x1, not zero, so it is itself a bit: a
    /// state built by starting from NONE and OR-ing other flags equals NONE only when nothing else
    /// was added, and such a combined state still carries the 0x1 bit.
    /// </summary>
    [Flags]
    private enum flErrorState
    {
        NONE                        = 0x00000001,

        /// <summary>
        /// Raised when a watched NetBase reports maintenance; the recovery coroutine answers it
        /// with a game reset event.
        /// </summary>
        MAINTENANCE                 = 0x00000002,

        FAILED_MULTIPLE_LOGIN       = 0x00000004,

        /// <summary>
        /// Queued only by EndLoginFlow when the account changed; like maintenance, it leads to a
        /// game reset event.
        /// </summary>
        FAILED_CHANGE_ACCOUNT       = 0x00000008,

        FAILED_LOGIN_FLOW           = 0x00000010,

        /// <summary>
        /// Queued by EndLoadRequiredData when a load fails after a successful login; the recovery
        /// coroutine then calls BeginLoadRequiredData.
        /// </summary>
        FAILED_LOAD_REQUIRED_DATA   = 0x00000020,

        /// <summary>
        /// Generic server failure; while this bit is set the resend step is skipped, and a menu
        /// reset happens only under the extra conditions checked in the recovery coroutine.
        /// </summary>
        FAILED                      = 0x00000040,

        /// <summary>
        /// Set for a failed AssetBundleRequest; recovery re-requests the bundle with its original
        /// parameters.
        /// </summary>
        RELOADABLE_FAILED           = 0x00000080,

        NOACCESS_TIMEOUT            = 0x00000100,

        NOT_REACHABILITY            = 0x00000200,

        REQUEST_RESET               = 0x00000400,
    }

    #endregion

    #region Public Member Methods

    /// <summary>
    /// エラー検出を開始
    /// </summary>
    public void BeginWatch()
    {
        // While false, Update does nothing and both AddWatchList overloads drop their input.
        m_watching = true;

        RegistWatchEvents();
    }

    /// <summary>
    /// エラー検出を終了
    /// </summary>
    public void EndWatch()
    {
        // Stops polling and rejects new entries; the current error state, watch list and any
        // running coroutine are left as they are.
        m_watching = false;

        UnregistWatchEvents();
    }

    /// <summary>
    /// エラー発生中判定
    /// </summary>
    public bool ErrorOccurring()
    {
        // Compares with NONE (0x1) rather than zero; true from the first merged error until
        // Coroutine_BeginTreatment resets the state.
        return (flErrorState.NONE != m_errorState);
    }

    /// <summary>
    /// 通信のWatch対象に追加
    /// </summary>
    public void AddWatchList(NetBase net)
    {
        // Requests added while not watching are dropped without notice.
        if( m_watching == false)
        {
            return;
        }

        // Duplicates are detected by comparing ToString results, so a new NetBase whose string
        // equals one already listed is not added.
        int count = m_watchList.Count;
        for( int i = 0; i < count; ++i)
        {
            if( m_watchList[i] is NetBase )
            {
                NetBase listedNet = (NetBase)m_watchList[i];
                string check_str = net.ToString();
                if(listedNet.ToString() == check_str)
                {
                    return;
                }
            }
        }

        m_watchList.Add(net);
    }

    public void AddWatchList( AssetBundleRequest req)
    {
        if(m_watching == false)
        {
            return;
        }

        // Same duplicate rule as the NetBase overload, keyed on path; a second request for a path
        // already being watched is ignored.
        int check_num = m_watchList.Count;
        for(int k = 0; k < check_num; ++k)
        {
            if(m_watchList[k] is AssetBundleRequest)
            {
                AssetBundleRequest listedReq = (AssetBundleRequest)m_watchList[k];
                string check_str = req.path;
                if(listedReq.path == check_str)
                {
                    return;
                }
            }
        }

        m_watchList.Add(req);
    }

    /// <summary>
    /// アプリケーション依存のエラーダイアログの表示
    /// </summary>
    /// <param name="message">表示メッセージ</param>
    /// <param name="enableOk">OKボタン表示可否</param>
    /// <param name="enableHome">ホームボタン表示可否</param>
    /// <param name="enableReload">再通信ボタン表示可否</param>
    /// <param name="triggerEvent">ボタンを押した時の各イベント</param>
    public void DisplayNoticeDialog(string message, bool enableOk, bool enableHome, bool enableReload, Action triggerEvent)
    {
        // Switches the shared dialog to its notice content and hides the waiting content that
        // DisplayWaitDialog uses.
        m_dialogProperties.noticeObject.SetActive(true);
        m_dialogProperties.waitingObject.SetActive(false);

        m_dialogProperties.messageLabel.text = message;
        m_dialogProperties.okButton.SetActive(enableOk);
        m_dialogProperties.homeButton.SetActive(enableHome);
        m_dialogProperties.reloadButton.SetActive(enableReload);

        // The one callback is stored only for the buttons being shown; a hidden button keeps
        // whatever callback it was given last time.
        if( enableOk == true)
        {
            m_dialogProperties.okBtnTrigger = triggerEvent;
        }

        if( enableHome == true)
        {
            m_dialogProperties.homeBtnTrigger = triggerEvent;
        }

        if( enableReload == true)
        {
            m_dialogProperties.reloadBtnTrigger = triggerEvent;
        }

        // Has an effect only if the dialog is idle; if it is already on screen, the new text and
        // buttons simply replace the old ones in place.
        ShowDialog();
    }

    /// <summary>
    /// アプリケーション依存のエラーダイアログの非表示
    /// </summary>
    public void HideNoticeDialog()
    {
        HideDialog();
    }

    /// <summary>
    /// ダイアログの移行状態判定
    /// </summary>
    public bool IsTransitioning()
    {
        // Transition and Idling come from the dialog's GuiTrigger; the recovery coroutine uses
        // Transition to avoid calling Hide mid-animation and Idling to detect when the dialog is
        // fully closed.
        return (m_dialogProperties.guiTrigger.Transition);
    }

    /// <summary>
    /// ダイアログの待機状態判定
    /// </summary>
    public bool IsIdling()
    {
        return (m_dialogProperties.guiTrigger.Idling);
    }

    /// <summary>
    /// リセット待ち状態判定
    /// </summary>
    public bool IsWaitReset
    {
        // Recomputed only on polls that actually scan the list; when the list is empty or recovery
        // is running, UpdateWatchList returns early and the previous value stays.
        get { return m_isWaitReset; }
    }

    #endregion

    #region Private Member Methods

    private void Awake()
    {
        // The most recently woken instance becomes Instance.
        s_instance = this;

        m_watching = false;
        // Initial capacity only; the lists grow as needed.
        m_watchList = new List<object>(10);
        m_reloadList = new List<object>(10);
        m_removeWatchList = new List<object>(10);

        m_errorState = flErrorState.NONE;

        // Starts as if no request were pending and the login flow had finished with success;
        // BeginServerRequest and BeginLoginFlow clear these flags later.
        m_isFinishedRequest = true;

        m_isSuccessedLoginFlow = true;
        m_isChangedAccount = false;
        m_isFinishedLoginFlow = true;

        m_isWaitReset = false;

        // Watching begins at once, which also registers for every event in s_watchEventName.
        this.BeginWatch();
    }

    private void Update()
    {
        if( m_watching == false)
        {
            return;
        }

        // CheckWatchListState ignores a NONE result, so frames with no new error only cost the
        // scan.
        flErrorState newState = UpdateWatchList();
        CheckWatchListState(newState);

        // Whenever the dialog is not idle the time scale is forced back to zero, so any other code
        // raising SystemScale while an error dialog is up is overridden on the next frame.
        if(( this.IsIdling() == false) && (0.0f < TimeScaler.SystemScale))
        {
            TimeScaler.SystemScale = 0.0f;
        }
    }

    private flErrorState UpdateWatchList()
    {
        // Returns NONE early when there is nothing to scan; m_isWaitReset is then left untouched.
        if( m_watchList.Count <= 0)
        {
            return flErrorState.NONE;
        }

        // While recovery runs, entries added by the retries stay unexamined until m_executing
        // clears; a retry that failed is then picked up on the next poll and starts a new error
        // cycle.
        if( m_executing == true)
        {
            return flErrorState.NONE;
        }

        flErrorState newState = flErrorState.NONE;

        // Reset on each scan so the flag reflects only NetBase entries that report
        // waiting-for-reset now.
        m_isWaitReset = false;

        // Removals are collected in m_removeWatchList and applied after the loop, because removing
        // from m_watchList inside foreach would invalidate the enumerator.
        foreach(object val in m_watchList)
        {
            // Flag entries inserted by EndLoginFlow or EndLoadRequiredData are consumed once:
            // their bit joins the result and the entry is dropped.
            if(val is flErrorState)
            {
                newState |= (flErrorState)val;

                m_removeWatchList.Add(val);
            }
            else if (val is NetBase)
            {
                NetBase net = (NetBase)val;
                // Checks run in order and only the first match counts: maintenance beats
                // waiting-for-reset, which beats a failure, and a net that is waiting for reset
                // adds no error bit.
                if( net.IsMaintenance() == true)
                {
                    newState |= flErrorState.MAINTENANCE;
                }
                else if( net.IsWaitingReset() == true)
                {
                    m_isWaitReset = true;
                }
                else if( net.IsUnavailableFailed() == true)
                {
                    // The failure cause is also picked by first match, ending in the generic
                    // FAILED bit. Example: a net that reports both not reachable and no-access
                    // timeout yields only NOT_REACHABILITY.
                    if( net.IsMultipleLoginFailed() == true)
                    {
                        newState |= flErrorState.FAILED_MULTIPLE_LOGIN;
                    }
                    else if( net.IsNeededLoginFailed() == true)
                    {
                        newState |= flErrorState.FAILED_LOGIN_FLOW;
                    }
                    else if( net.IsNotReachability() == true)
                    {
                        newState |= flErrorState.NOT_REACHABILITY;
                    }
                    else if ( net.IsNoAccessTimeOut() == true)
                    {
                        newState |= flErrorState.NOACCESS_TIMEOUT;
                    }
                    else if ( net.IsRequestReset() == true)
                    {
                        newState |= flErrorState.REQUEST_RESET;
                    }
                    else
                    {
                        newState |= flErrorState.FAILED;
                    }

                    // Failed login and relogin requests leave the watch list here; other failed
                    // requests stay and are carried into m_reloadList when the error is merged.
                    if( (net is NetServerLogin) || (net is NetServerReLogin))
                    {
                        m_removeWatchList.Add(val);
                    }
                }
                else if( net.IsExecuting() == false)
                {
                    // A net that is neither failing nor executing counts as done and is no longer
                    // watched.
                    m_removeWatchList.Add(val);
                }
            }
            else if( val is AssetBundleRequest)
            {
                AssetBundleRequest bundle = (AssetBundleRequest)val;

                // A failed bundle stays in the list so it can be re-requested; a bundle is dropped
                // only when it is valid, idle and not retrying.
                if( bundle.IsFailed() == true)
                {
                    newState |= flErrorState.RELOADABLE_FAILED;
                }
                else if( bundle.IsInvalid() == false && bundle.IsExecuting() == false && bundle.IsRetry() == false)
                {
                    m_removeWatchList.Add(val);
                }
            }
        }

        // List.Remove drops the first equal element, so each collected entry removes one
        // occurrence.
        int removeLength = m_removeWatchList.Count;
        for (int i = 0; i < removeLength; ++i )
        {
            object removeValue = m_removeWatchList[i];
            m_watchList.Remove(removeValue);
        }
        // Emptied so the scratch list starts clean on the next scan.
        m_removeWatchList.Clear();

        return newState;
    }

    private void CheckWatchListState(flErrorState newState)
    {
        // Nothing new to merge: the watch list and state stay as they are.
        if(newState == flErrorState.NONE)
        {
            return;
        }

        if( m_executing == true)
        {
            return;
        }

        // Each line adds one error bit if newState has it, so the net effect is that m_errorState
        // gains every listed bit present in newState; the NONE bit of newState is not copied.
        // Example: m_errorState 0x1 and newState 0x1|0x80 give 0x81.
        m_errorState |= ( m_errorState | (newState & flErrorState.MAINTENANCE));
        m_errorState |= ( m_errorState | (newState & flErrorState.FAILED_MULTIPLE_LOGIN));
        m_errorState |= ( m_errorState | (newState & flErrorState.FAILED_CHANGE_ACCOUNT));
        m_errorState |= ( m_errorState | (newState & flErrorState.FAILED_LOGIN_FLOW));
        m_errorState |= ( m_errorState | (newState & flErrorState.FAILED_LOAD_REQUIRED_DATA));
        m_errorState |= ( m_errorState | (newState & flErrorState.FAILED));
        m_errorState |= ( m_errorState | (newState & flErrorState.RELOADABLE_FAILED));
        m_errorState |= ( m_errorState | (newState & flErrorState.NOACCESS_TIMEOUT));
        m_errorState |= ( m_errorState | (newState & flErrorState.NOT_REACHABILITY));
        m_errorState |= ( m_errorState | (newState & flErrorState.REQUEST_RESET));

        // Every entry still watched, including failed ones, moves to m_reloadList for the recovery
        // step to resend, and the watch list starts empty again.
        foreach(object val in m_watchList)
        {
            m_reloadList.Add(val);
        }

        m_watchList.Clear();

        // The dialog is not shown here but only once the login menu is idle.
        StartCoroutine(Coroutine_PreWaiting());
    }

    private void GameServerError(ServerInterface.StatusCode statusCode)
    {

    }

    // リクエスト開始
    private void BeginServerRequest ()
    {
        // Cleared by ReloadServerRequest before resending; the recovery coroutine waits for it to
        // turn true again.
        m_isFinishedRequest = false;
    }

    // リクエスト終了
    private void EndServerRequest ()
    {
        // Called by every success and failure handler, so a resent request ends the wait whatever
        // its outcome.
        m_isFinishedRequest = true;
    }

    /// <summary>
    /// ログインフロー開始時の通知イベント
    /// </summary>
    private void BeginLoginFlow()
    {
        // A new login flow is marked unfinished and not yet successful; Coroutine_BeginTreatment
        // waits on and checks these flags.
        m_isSuccessedLoginFlow = false;
        m_isChangedAccount = false;
        m_isFinishedLoginFlow = false;

        // Any error dialog on screen is closed so the login menu can take over.
        if (this.IsIdling() == false)
        {
            HideDialog();
        }
    }

    /// <summary>
    /// ログインフロー終了時の通知イベント
    /// </summary>
    /// <param name="isSuccess">成功可否</param>
    private void EndLoginFlow(bool isSuccess, bool isChanged)
    {
        // An end event without a preceding BeginLoginFlow, or a repeated one, is ignored.
        if (m_isFinishedLoginFlow == true)
        {
            return;
        }

        // Inserted at the front and consumed on the next poll; an account change takes precedence
        // over a plain failure, and a success without a change adds no entry.
        if(isChanged == true)
        {
            m_watchList.Insert(0, flErrorState.FAILED_CHANGE_ACCOUNT);
        }
        else if(isSuccess == false)
        {
            m_watchList.Insert(0, flErrorState.FAILED_LOGIN_FLOW);
        }

        m_isSuccessedLoginFlow = isSuccess;
        m_isChangedAccount = isChanged;
        m_isFinishedLoginFlow = true;

        // Re-shows the dialog if an error other than FAILED_LOGIN_FLOW is recorded. Because NONE
        // is bit 0x1, a state of 0x11 (NONE plus login-flow failure) masks to 0x1 and shows
        // nothing, while 0x3 (NONE plus maintenance) shows the dialog.
        if( (m_errorState & ~flErrorState.FAILED_LOGIN_FLOW) != flErrorState.NONE)
        {
            ShowDialog();
        }
    }

    /// <summary>
    /// データ再取得開始時の通知イベント
    /// </summary>
    private void BeginLoadRequiredData()
    {
        // Marks the load as pending; the recovery coroutine waits for EndLoadRequiredData to set
        // it true.
        m_isFinishedLoadRequiredData = false;
        // The target and force flag saved from the failed load are sent back so the retry asks for
        // the same data; the array is reused between calls.
        m_tempParams_3[0] = m_loadRequiredDataTarget;
        m_tempParams_3[1] = m_isForceLoadRequiredData;
        m_tempParams_3[2] = true;
        EventDispatch.GenerateEvent("LoadRequiredData", m_tempParams_3);
    }

    /// <summary>
    /// データ再取得終了時の通知イベント
    /// </summary>
    /// <param name="isSuccess">成功可否</param>
    private void EndLoadRequiredData(bool isSuccess, bool isForce, MenuLoadRequiredData.emTarget target)
    {
        // Target and force flag return to their defaults (All, not forced) on every completion and
        // are kept only when a new failure has to be retried.
        m_isFinishedLoadRequiredData = true;
        m_isForceLoadRequiredData = false;
        m_loadRequiredDataTarget = MenuLoadRequiredData.emTarget.All;

        // A load failure is queued only after a finished, successful login flow; failures during
        // or after a failed login are left to the login error path.
        if (m_isFinishedLoginFlow == true && m_isSuccessedLoginFlow == true && isSuccess == false)
        {
            m_isForceLoadRequiredData = isForce;
            m_loadRequiredDataTarget = target;

            // The flag is picked up on the next poll and becomes the FAILED_LOAD_REQUIRED_DATA
            // bit.
            m_watchList.Add(flErrorState.FAILED_LOAD_REQUIRED_DATA);
        }
    }

    /// <summary>
    /// エラーイベント定型表示
    /// </summary>
    /// <param name="state">発生したエラー種別</param>
    private void DisplayErrorDialog(flErrorState state)
    {
        string message = string.Empty;
        bool enableOk = false;
        bool enableHome = false;
        bool enableReload = false;
        // Every shown button gets this callback: it sets m_executing, which pauses polling, and
        // starts the recovery coroutine.
        Action okEvent = ()=>
        {
            m_executing = true;
            StartCoroutine(Coroutine_BeginTreatment());
        };

        //状態の定型文を表示
        if( (m_errorState & flErrorState.MAINTENANCE) == flErrorState.MAINTENANCE )
        {
            // Branches are checked in priority order against m_errorState, so with several bits
            // set only the first match picks the text and buttons. Example: MAINTENANCE plus
            // RELOADABLE_FAILED shows the maintenance text with only OK.
            message = LanguageStrings.First.GetString("MAINTENANCE");
            enableOk = true;
            enableHome = false;
            enableReload = false;
        }
        else if( (m_errorState & flErrorState.REQUEST_RESET) == flErrorState.REQUEST_RESET )
        {
            message = LanguageStrings.First.GetString("ERROR_TIMEOVER");
            enableOk = true;
            enableHome = false;
            enableReload = false;
        }
        else if( (m_errorState & flErrorState.FAILED_MULTIPLE_LOGIN) == flErrorState.FAILED_MULTIPLE_LOGIN )
        {
            message = LanguageStrings.First.GetString("ERROR_ACCOUNT");
            enableOk = true;
            enableHome = false;
            enableReload = false;
        }
        else if( (m_errorState & flErrorState.FAILED_CHANGE_ACCOUNT) == flErrorState.FAILED_CHANGE_ACCOUNT )
        {
            message = LanguageStrings.First.GetString("ERROR_ACCOUNT_CHANGE");
            enableOk = true;
            enableHome = false;
            enableReload = false;
        }
        else if( (m_errorState & flErrorState.FAILED_LOGIN_FLOW) == flErrorState.FAILED_LOGIN_FLOW )
        {
            // Login-flow failures offer the reload button instead of OK.
            message = LanguageStrings.First.GetString("ERROR_RELOAD");
            enableOk = false;
            enableHome = false;
            enableReload = true;
        }
        else if( (m_errorState & flErrorState.FAILED) == flErrorState.FAILED )
        {
            // A generic failure offers only the home button.
            message = LanguageStrings.First.GetString("ERROR_RESET");
            enableOk = false;
            enableHome = true;
            enableReload = false;
        }
        else if( (m_errorState & flErrorState.NOACCESS_TIMEOUT) == flErrorState.NOACCESS_TIMEOUT )
        {
            message = LanguageStrings.First.GetString("ERROR_TIMEOVER");
            enableOk = true;
            enableHome = false;
            enableReload = false;
        }
        else if( (m_errorState & flErrorState.FAILED_LOAD_REQUIRED_DATA) == flErrorState.FAILED_LOAD_REQUIRED_DATA || (m_errorState & flErrorState.NOT_REACHABILITY) == flErrorState.NOT_REACHABILITY || (m_errorState & flErrorState.RELOADABLE_FAILED) == flErrorState.RELOADABLE_FAILED)
        {
            // Required-data, reachability and bundle failures share one reload message and button.
            message = LanguageStrings.First.GetString("ERROR_RELOAD");
            enableOk = false;
            enableHome = false;
            enableReload = true;
        }

        DisplayNoticeDialog(message, enableOk, enableHome, enableReload, okEvent);
    }

    /// <summary>
    /// エラーイベント復帰中表示
    /// </summary>
    private void DisplayWaitDialog()
    {
        // Reuses the same dialog with its waiting content, shown while the recovery step resends
        // requests.
        m_dialogProperties.noticeObject.SetActive(false);
        m_dialogProperties.waitingObject.SetActive(true);
        ShowDialog();
    }

    private void ShowDialog()
    {
        // Show is called only from idle, and each show starts one Coroutine_WatchDialog, so
        // blocking and unblocking stay paired.
        if (this.IsIdling() == true)
        {
            m_dialogProperties.guiTrigger.Show(true);

            StartCoroutine(Coroutine_WatchDialog());
        }
    }

    private void HideDialog()
    {
        // Hiding an already idle dialog is skipped.
        if(this.IsIdling() == false)
        {
            m_dialogProperties.guiTrigger.Hide(true);
        }
    }

    private void ButtonBlock(bool isValidBlock)
    {
        // Repeated calls with the same value do nothing, so the block mode turns on or off only
        // once per change.
        if(m_isValidBlock == isValidBlock)
        {
            return;
        }

        if( isValidBlock == true)
        {
            GuiTrigger.ButtonBlockOn(GuiTrigger.eButtonBlockMode.Error);
            // Turning the block on also stops time; turning it off sets SystemScale to 1, not to
            // any earlier value.
            TimeScaler.SystemScale = 0.0f;
        }
        else
        {
            GuiTrigger.ButtonBlockOff(GuiTrigger.eButtonBlockMode.Error);
            TimeScaler.SystemScale = 1.0f;
        }

        m_isValidBlock = isValidBlock;
    }

    private IEnumerator Coroutine_WatchDialog()
    {
        ButtonBlock(true);

        // Unblocks only after the dialog has closed fully.
        while(this.IsIdling() == false)
        {
            yield return null;
        }

        ButtonBlock(false);
    }

    private IEnumerator Coroutine_PreWaiting()
    {
        // Delays the error dialog until the login menu is idle so the two do not overlap.
        while(MenuLoginManager.Instance.IsIdling() == false)
        {
            yield return null;
        }

        // The dialog content comes from m_errorState as it stands when the wait ends, including
        // bits merged in the meantime.
        DisplayErrorDialog(m_errorState);
    }

    /// <summary>
    /// エラーダイアログでの押した後の復帰イベント
    /// </summary>
    private IEnumerator Coroutine_BeginTreatment()
    {
        // m_errorState stays fixed while this runs, because UpdateWatchList returns NONE while
        // m_executing is set; every branch below reads the same bits.
        yield return null;

        //サーバメンテの場合はタイトルへ
        if( (m_errorState & flErrorState.MAINTENANCE) == flErrorState.MAINTENANCE || (m_errorState & flErrorState.FAILED_CHANGE_ACCOUNT) == flErrorState.FAILED_CHANGE_ACCOUNT || (m_errorState & flErrorState.REQUEST_RESET) == flErrorState.REQUEST_RESET)
        {
            // Maintenance, account change and reset request are answered only with the game reset
            // event; none of the retry steps below run for them.
            EventDispatch.GenerateEvent("RequestGameReset");
        }
        else
        {
            //クライアントのAPIErrorの場合はタイトルへ
            if( (m_errorState & flErrorState.FAILED) == flErrorState.FAILED && MenuFirstStart.IsComplete() == true && ServerInterface.NoticeInfo.IsAllChecked() == true)
            {
                // A generic failure resets to the menu only once first start has completed and all
                // notices are checked; the resend step below is skipped whenever FAILED is set.
                DialogStack.HideAllDialogs();
                GameState.RequestReset(GameState.Mode.Menu);
            }

            //再度ログインフローが必要な場合は実施する
            if(m_isSuccessedLoginFlow == false || (m_errorState & flErrorState.FAILED_MULTIPLE_LOGIN) == flErrorState.FAILED_MULTIPLE_LOGIN || (m_errorState & flErrorState.FAILED_LOGIN_FLOW) == flErrorState.FAILED_LOGIN_FLOW || (m_errorState & flErrorState.NOACCESS_TIMEOUT) == flErrorState.NOACCESS_TIMEOUT )
            {
                // The error dialog must be closed and idle before the login menu is shown; Hide is
                // not called during a transition.
                do
                {
                    if(this.IsTransitioning() == false)
                    {
                        HideDialog();
                    }
                    yield return null;
                }while(this.IsIdling() == false);

                MenuLoginManager.Mode loginMode = MenuLoginManager.Mode.INIT;
                // A failed or multiple login restarts from INIT and resets the social-platform
                // login; a timeout alone resumes. Example: only NOACCESS_TIMEOUT set and the last
                // login successful gives RESUME.
                if (m_isSuccessedLoginFlow == false || (m_errorState & flErrorState.FAILED_MULTIPLE_LOGIN) == flErrorState.FAILED_MULTIPLE_LOGIN || (m_errorState & flErrorState.FAILED_LOGIN_FLOW) == flErrorState.FAILED_LOGIN_FLOW )
                {
                    loginMode = MenuLoginManager.Mode.INIT;
                    SocialPlatform.ResetLogin();
                }
                else
                {
                    loginMode = MenuLoginManager.Mode.RESUME;
                }
                bool showing = MenuLoginManager.Instance.Show(loginMode);

                // Waits until EndLoginFlow marks the flow finished; the do-while yields at least
                // one frame before the first check.
                do
                {
                    yield return null;
                }while(m_isFinishedLoginFlow == false);
            }

            // マスタデータの再取得
            if( (m_errorState & flErrorState.FAILED_LOAD_REQUIRED_DATA) == flErrorState.FAILED_LOAD_REQUIRED_DATA)
            {
                // Retries with the target and force flag saved when the load failed.
                BeginLoadRequiredData();

                do{
                    yield return null;
                }while(m_isFinishedLoadRequiredData == false);
            }

            //各タイプ通信エラー
            if( (m_errorState & flErrorState.FAILED) != flErrorState.FAILED)
            {
                // Resending runs only when FAILED is not set; the waiting content replaces the
                // notice.
                DisplayWaitDialog();

                foreach(object val in m_reloadList)
                {
                    // Before each entry, waits until the dialog has left idle, that is until the
                    // waiting dialog is on screen.
                    do
                    {
                        yield return null;
                    }while(IsIdling() == true);

                    if( val is NetBase)
                    {
                        NetBase net = val as NetBase;

                        // Requests that have succeeded since the error are not resent.
                        if( net.IsSucceeded() == true)
                        {
                            continue;
                        }

                        // Resent one at a time: the loop waits for each request's success or
                        // failure event before moving on.
                        ReloadServerRequest(net);

                        do{
                            yield return null;
                        }while(m_isFinishedRequest == false);
                    }
                    else if( val is AssetBundleRequest )
                    {
                        AssetBundleRequest req = val as AssetBundleRequest;
                        if( req.IsSucceeded() == true)
                        {
                            continue;
                        }

                        // A new request is made with every parameter of the failed one, including
                        // its callbacks.
                        AssetBundleRequest newReq = AssetBundleManager.Instance.Request(
                            req.path, req.savePath, req.version, req.type,
                            req.didSuccess, req.didFailure,
                            req.useCache, req.enableStoreStorage, req.enableOverWrite);
                        // Added to the watch list, where it is not examined until recovery ends;
                        // if it failed, the next poll then starts a new error cycle.
                        AddWatchList(newReq);
                        do
                        {
                            // Either outcome ends the wait; a failure does not stop the loop over
                            // the remaining entries.
                            yield return null;
                        }while( ( newReq.IsSucceeded() == false && newReq.IsFailed() == false));
                    }
                }
            }
        }

        // Closes whatever is shown and waits for full idle before the state is cleared.
        do
        {
            if(this.IsTransitioning()== false)
            {
                HideDialog();
            }
            yield return null;
        }while(this.IsIdling() == false);

        // Clearing m_executing reopens polling, and the state returns to NONE, so ErrorOccurring
        // becomes false.
        m_reloadList.Clear();

        //イベント処理終了
        m_executing = false;
        m_errorState = flErrorState.NONE;
    }

    #endregion

    #region ServerRequestStatus Events

    private void RegistWatchEvents()
    {
        // Registers this component for every name in s_watchEventName; the names pair with the
        // Event_ handlers below.
        for(int i = 0; i < s_watchEventName.Length; ++i)
        {
            EventDispatch.RegisterInterest(s_watchEventName[i], this);
        }
    }

    /// <summary>
    /// Mirror of RegistWatchEvents over the same list.
    /// </summary>
    private void UnregistWatchEvents()
    {
        for(int i = 0; i < s_watchEventName.Length; ++i)
        {
            EventDispatch.UnregisterInterest(s_watchEventName[i], this);
        }
    }

    /// <summary>
    /// Each success handler only ends the pending request; the event payloads play no part here.
    /// </summary>
    private void Event_ServerLogin_Succeeded()
    {
        EndServerRequest ();
    }

    private void Event_ServerReLogin_Succeeded()
    {
        EndServerRequest ();
    }

    private void Event_ServerGetNoticeInfo_Succeeded()
    {
        EndServerRequest ();
    }

    private void Event_ServerGetVersionData_Succeeded()
    {
        EndServerRequest ();
    }

    private void Event_ServerRetrievePlayerState_Succeeded(ServerPlayerState playerState)
    {
        EndServerRequest ();
    }

    private void Event_ServerSetTutorialComplete_Succeeded()
    {
        EndServerRequest ();
    }

    private void Event_ServerSendReviewNotice_Succeeded(ServerPlayerState playerState, List<ServerPresentState> presentList)
    {
        EndServerRequest ();
    }

    private void Event_ServerBeforeRankNotice_Succeeded()
    {
        EndServerRequest ();
    }

    private void Event_ServerGetWheelOptions_Succeeded(ServerWheelOptions wheelOptions)
    {
        EndServerRequest ();
    }

    private void Event_ServerCommitWheelSpin_Succeeded(ServerPlayerState playerState, ServerWheelOptions wheelOptions)
    {
        EndServerRequest ();
    }

    private void Event_ServerStartAct_Succeeded(ServerPlayerState playerState, ServerMileageBonus resultMileageBonus, int skillTokenId)
    {
        EndServerRequest ();
    }

    private void Event_ServerContinue_Succeeded(ServerPlayerState playerState)
    {
        EndServerRequest ();
    }

    private void Event_ServerPostGameResults_Succeeded(ServerPlayerState playerState, ServerWheelOptions wheelOptions, ServerMileageState mileageState, int beforeEvaluation, List<ServerItemState> dailyMissionIncentiveList, List<ServerMileageIncentive> mileageIncentiveList)
    {
        EndServerRequest ();
    }

    private void Event_ServerGetMileageData_Succeeded(ServerMileageState mileageState)
    {
        EndServerRequest ();
    }

    private void Event_ServerGetDailyMissionData_Succeeded(List<ServerDailyChallengeIncentive> incentiveList, int numContinue)
    {
        EndServerRequest ();
    }

    private void Event_GetRingItemList_Succeeded(List<ServerRingItemState> ringItemList)
    {
        EndServerRequest ();
    }

    private void Event_ServerUpgradeCharacter_Succeeded(ServerPlayerState playerState)
    {
        EndServerRequest ();
    }

    private void Event_ServerGetLeaderboardEntries_Succeeded(ServerLeaderboardEntry myLeaderboardEntry, List<ServerLeaderboardEntry> leaderboardList, List<ServerGameFriendEntry> friendList, int lastOffset, int friendLastOffset)
    {
        EndServerRequest ();
    }

    private void Event_ServerGetFriendsList_Succeeded(int resultInvitedFriends, List<ServerItemIncentiveState> incentiveList, List<ServerFriendEntry> friendsList, int lastOffset)
    {
        EndServerRequest ();
    }

    private void Event_ServerGetGameFriendsList_Succeeded(List<ServerGameFriendEntry> gameFriendsList, int lastOffset)
    {
        EndServerRequest ();
    }

    private void Event_ServerRequestEnergy_Succeeded(ServerPlayerState playerState, long resultExpireTime)
    {
        EndServerRequest ();
    }

    private void Event_ServerSendInvite_Succeeded(ServerPlayerState playerState, List<ServerPresentState> resultIncentiveList)
    {
        EndServerRequest ();
    }

    private void Event_ServerGetMessageList_Succeeded(List<ServerMessageEntry> messageEntries, List<ServerOperatorMessageEntry> operatorMessageEntries)
    {
        EndServerRequest ();
    }

    private void Event_ServerSendMessage_Succeeded(ServerPlayerState playerState, List<ServerPresentState> presentList)
    {
        EndServerRequest ();
    }

    private void Event_ServerUpdateMessage_Succeeded(ServerPlayerState playerState, List<ServerPresentState> presentList, List<ServerPresentState> presentChaoRentalStateList, List<int> missingMessageIdList, List<int> missingOperatorMessageIdList)
    {
        EndServerRequest ();
    }

    private void Event_ServerPreparePurchase_Succeeded()
    {
        EndServerRequest ();
    }

    private void Event_ServerPurchase_Succeeded(ServerPlayerState playerState)
    {
        EndServerRequest ();
    }

    private void Event_ServerGetRedStarExchangeList_Succeeded(List<ServerRedStarItemState> exchangeList, int resultTotalItems)
    {
        EndServerRequest ();
    }

    private void Event_ServerRedStarExchange_Succeeded(ServerPlayerState playerState)
    {
        EndServerRequest ();
    }

    private void Event_ServerGetChaoWheelOptions_Succeeded(ServerChaoWheelOptions chaoWheelOptions, ServerChaoWheelOptions chaoWheelOptionsRSR)
    {
        EndServerRequest ();
    }

    private void Event_ServerCommitChaoWheelSpin_Succeeded(ServerPlayerState playerState, ServerChaoWheelOptions chaoWheelOptions, ServerChaoSpinResult resultChaoSpinResult)
    {
        EndServerRequest ();
    }

    private void Event_ServerGetChaoRentalStates_Succeeded(List<ServerChaoRentalState> resultChaoRentalStateList, int lastOffset)
    {
        EndServerRequest ();
    }

    private void Event_ServerEquipChao_Succeeded(ServerPlayerState playerState)
    {
        EndServerRequest ();
    }

    private void Event_ServerGetChaoPowerUpData_Succeeded( List<ServerChaoPowerUpState> powerUpState )
    {
        EndServerRequest ();
    }

    private void Event_ServerChaoPowerUp_Succeeded( ServerChaoPowerUpState chaoPowerUpState, int numFreeRedRings, int numBuyRedRings)
    {
        EndServerRequest ();
    }

    #endregion

    /// <summary>
    /// Each failure handler forwards to Event_ServerRetrievePlayerState_Failed, which also ends the
    /// pending request, so a failed resend releases the recovery wait just as a success does; the
    /// failure itself is found by polling the NetBase.
    /// </summary>
    private void Event_ServerLogin_Failed (ServerInterface.StatusCode statusCode)
    {
        Event_ServerRetrievePlayerState_Failed (statusCode);
    }

    private void Event_ServerReLogin_Failed (ServerInterface.StatusCode statusCode)
    {
        Event_ServerRetrievePlayerState_Failed (statusCode);
    }

    private void Event_ServerGetNoticeInfo_Failed (ServerInterface.StatusCode statusCode)
    {
        Event_ServerRetrievePlayerState_Failed (statusCode);
    }

    private void Event_ServerGetVersionData_Failed (ServerInterface.StatusCode statusCode)
    {
        Event_ServerRetrievePlayerState_Failed (statusCode);
    }

    private void Event_ServerRetrievePlayerState_Failed (ServerInterface.StatusCode statusCode)
    {
        GameServerError( statusCode);
        EndServerRequest ();
    }

    private void Event_ServerSetTutorialComplete_Failed (ServerInterface.StatusCode statusCode)
    {
        Event_ServerRetrievePlayerState_Failed (statusCode);
    }

    private void Event_ServerSendReviewNotice_Failed (ServerInterface.StatusCode statusCode)
    {
        Event_ServerRetrievePlayerState_Failed (statusCode);
    }

    private void Event_ServerBeforeRankNotice_Failed (ServerInterface.StatusCode statusCode)
    {
        Event_ServerRetrievePlayerState_Failed (statusCode);
    }

    private void Event_ServerGetWheelOptions_Failed (ServerInterface.StatusCode statusCode)
    {
        Event_ServerRetrievePlayerState_Failed (statusCode);
    }

    private void Event_ServerCommitWheelSpin_Failed (ServerInterface.StatusCode statusCode)
    {
        Event_ServerRetrievePlayerState_Failed (statusCode);
    }

    private void Event_ServerStartAct_Failed (ServerInterface.StatusCode statusCode)
    {
        Event_ServerRetrievePlayerState_Failed (statusCode);
    }

    private void Event_ServerContinue_Failed (ServerInterface.StatusCode statusCode)
    {
        Event_ServerRetrievePlayerState_Failed (statusCode);
    }

    private void Event_ServerPostGameResults_Failed (ServerInterface.StatusCode statusCode)
    {
        Event_ServerRetrievePlayerState_Failed (statusCode);
    }

    private void Event_ServerGetMileageData_Failed (ServerInterface.StatusCode statusCode)
    {
        Event_ServerRetrievePlayerState_Failed (statusCode);
    }

    private void Event_ServerGetDailyMissionData_Failed (ServerInterface.StatusCode statusCode)
    {
        Event_ServerRetrievePlayerState_Failed (statusCode);
    }

    private void Event_GetRingItemList_Failed (ServerInterface.StatusCode statusCode)
    {
        Event_ServerRetrievePlayerState_Failed (statusCode);
    }

    private void Event_ServerUpgradeCharacter_Failed (ServerInterface.StatusCode statusCode)
    {
        Event_ServerRetrievePlayerState_Failed (statusCode);
    }

    private void Event_ServerGetLeaderboardEntries_Failed (ServerInterface.StatusCode statusCode)
    {
        Event_ServerRetrievePlayerState_Failed (statusCode);
    }

    private void Event_ServerGetFriendsList_Failed (ServerInterface.StatusCode statusCode)
    {
        Event_ServerRetrievePlayerState_Failed (statusCode);
    }

    private void Event_ServerGetGameFriendsList_Failed (ServerInterface.StatusCode statusCode)
    {
        Event_ServerRetrievePlayerState_Failed (statusCode);
    }

    private void Event_ServerRequestEnergy_Failed (ServerInterface.StatusCode statusCode)
    {
        Event_ServerRetrievePlayerState_Failed (statusCode);
    }

    private void Event_ServerSendInvite_Failed (ServerInterface.StatusCode statusCode)
    {
        Event_ServerRetrievePlayerState_Failed (statusCode);
    }

    private void Event_ServerGetMessageList_Failed (ServerInterface.StatusCode statusCode)
    {
        Event_ServerRetrievePlayerState_Failed (statusCode);
    }

    private void Event_ServerSendMessage_Failed (ServerInterface.StatusCode statusCode)
    {
        Event_ServerRetrievePlayerState_Failed (statusCode);
    }

    private void Event_ServerUpdateMessage_Failed (ServerInterface.StatusCode statusCode)
    {
        Event_ServerRetrievePlayerState_Failed (statusCode);
    }

    private void Event_ServerPreparePurchase_Failed (ServerInterface.StatusCode statusCode)
    {
        Event_ServerRetrievePlayerState_Failed (statusCode);
    }

    private void Event_ServerPurchase_Failed (ServerInterface.StatusCode statusCode)
    {
        Event_ServerRetrievePlayerState_Failed (statusCode);
    }

    private void Event_ServerGetRedStarExchangeList_Failed(ServerInterface.StatusCode statusCode)
    {
        Event_ServerRetrievePlayerState_Failed (statusCode);
    }

    private void Event_ServerRedStarExchange_Failed(ServerInterface.StatusCode statusCode)
    {
        Event_ServerRetrievePlayerState_Failed (statusCode);
    }

    private void Event_ServerGetChaoWheelOptions_Failed(ServerInterface.StatusCode statusCode)
    {
        Event_ServerRetrievePlayerState_Failed (statusCode);
    }

    private void Event_ServerCommitChaoWheelSpin_Failed(ServerInterface.StatusCode statusCode)
    {
        Event_ServerRetrievePlayerState_Failed (statusCode);
    }

    private void Event_ServerGetChaoRentalStates_Failed(ServerInterface.StatusCode statusCode)
    {
        Event_ServerRetrievePlayerState_Failed (statusCode);
    }

    private void Event_ServerEquipChao_Failed(ServerInterface.StatusCode statusCode)
    {
        Event_ServerRetrievePlayerState_Failed (statusCode);
    }

    private void Event_ServerGetChaoPowerUpData_Failed( ServerInterface.StatusCode statusCode )
    {
        Event_ServerRetrievePlayerState_Failed (statusCode);
    }

    private void Event_ServerChaoPowerUp_Failed( ServerInterface.StatusCode statusCode)
    {
        Event_ServerRetrievePlayerState_Failed (statusCode);
    }

    #region  LoginFlow/LoadRequiredData Events

    private void Event_OnBeginLoginFlow()
    {
        this.BeginLoginFlow ();
    }

    /// <summary>
    /// Relays the login-end event; repeated ends are filtered inside EndLoginFlow.
    /// </summary>
    private void Event_OnEndLoginFlow(bool isSuccess, bool isChanged)
    {
        this.EndLoginFlow (isSuccess, isChanged);
    }

    /// <summary>
    /// Passes isCompleted as the success flag, with force flag and target kept for a possible
    /// retry.
    /// </summary>
    private void Event_OnFinishedLoadingRequiredData(bool isCompleted, MenuLoadRequiredData.emTarget target, int count, bool isForce, bool isBackground)
    {
        this.EndLoadRequiredData (isCompleted, isForce, target);
    }
    #endregion

    // 通信のリロード: 必ずリクエストを開始します。
    private void ReloadServerRequest(NetBase net)
    {
        // The finished flag is cleared before the request is generated, so a completion event
        // raised during GenerateRequest is not overwritten afterwards.
        this.BeginServerRequest();
        net.GenerateRequest();
    }


    #region Memeber Variables

    /// <summary>
    /// Dialog objects, label, buttons, their callbacks and the GuiTrigger, set in the Inspector and
    /// used by every dialog method.
    /// </summary>
    [SerializeField]
    private ErrorDialogProperties m_dialogProperties;

    private bool               m_watching;
    /// <summary>
    /// True from the dialog button press until the recovery coroutine ends; while set, polling and
    /// merging are suspended.
    /// </summary>
    private bool               m_executing;

    /// <summary>
    /// Mixed list of NetBase, AssetBundleRequest and boxed flErrorState entries, told apart by type
    /// checks.
    /// </summary>
    private List<object>       m_watchList;
    /// <summary>
    /// Entries carried over from the watch list when an error is merged, for the recovery step to
    /// resend.
    /// </summary>
    private List<object>       m_reloadList;
    /// <summary>
    /// Scratch list for removals collected during one scan.
    /// </summary>
    private List<object>       m_removeWatchList;

    /// <summary>
    /// Accumulated error bits; only grows until the recovery coroutine resets it to NONE.
    /// </summary>
    private flErrorState       m_errorState;

    // リクエストの終了フラグ
    private bool                m_isFinishedRequest;

    // ログインフロー終了時のフラグ
    private bool                m_isSuccessedLoginFlow;
    private bool                m_isChangedAccount;
    /// <summary>
    /// False between BeginLoginFlow and EndLoginFlow.
    /// </summary>
    private bool                m_isFinishedLoginFlow;

    /// <summary>
    /// Not set in Awake, so it starts false; BeginLoadRequiredData clears it and
    /// EndLoadRequiredData sets it.
    /// </summary>
    private bool                m_isFinishedLoadRequiredData;
    private bool                m_isForceLoadRequiredData;
    /// <summary>
    /// Target of the last failed required-data load, sent again by BeginLoadRequiredData together
    /// with the force flag above.
    /// </summary>
    private MenuLoadRequiredData.emTarget    m_loadRequiredDataTarget;

    /// <summary>
    /// Current button-block state, compared in ButtonBlock to skip repeated calls.
    /// </summary>
    private bool                m_isValidBlock;
    private bool                m_isWaitReset;

    /// <summary>
    /// Reused argument array for the LoadRequiredData event.
    /// </summary>
    private object[]            m_tempParams_3 = new object[3];
    #endregion

    #region Static Members

    /// <summary>
    /// Every event this component subscribes to on BeginWatch and drops on EndWatch; the names pair
    /// with the Event_ handlers above.
    /// </summary>
    private readonly string[] s_watchEventName = new string[]{
        "ServerLogin_Succeeded",
        "ServerReLogin_Succeeded",
        "ServerGetNoticeInfo_Succeeded",
        "ServerGetVersionData_Succeeded",
        "ServerRetrievePlayerState_Succeeded",
        "ServerSetTutorialComplete_Succeeded",
        "ServerSendReviewNotice_Succeeded",
        "ServerBeforeRankNotice_Succeeded",
        "ServerGetWheelOptions_Succeeded",
        "ServerCommitWheelSpin_Succeeded",
        "ServerStartAct_Succeeded",
        "ServerContinue_Succeeded",
        "ServerPostGameResults_Succeeded",
        "ServerGetMileageData_Succeeded",
        "ServerGetDailyMissionData_Succeeded",
        "GetRingItemList_Succeeded",
        "ServerUpgradeCharacter_Succeeded",
        "ServerGetLeaderboardEntries_Succeeded",
        "ServerGetFriendsList_Succeeded",
        "ServerGetGameFriendsList_Succeeded",
        "ServerRequestEnergy_Succeeded",
        "ServerSendInvite_Succeeded",
        "ServerGetMessageList_Succeeded",
        "ServerSendMessage_Succeeded",
        "ServerUpdateMessage_Succeeded",
        "ServerPreparePurchase_Succeeded",
        "ServerPurchase_Succeeded",
        "ServerGetRedStarExchangeList_Succeeded",
        "ServerRedStarExchange_Succeeded",
        "ServerGetChaoWheelOptions_Succeeded",
        "ServerCommitChaoWheelSpin_Succeeded",
        "ServerGetChaoRentalStates_Succeeded",
        "ServerEquipChao_Succeeded",
        "ServerGetChaoPowerUpData_Succeeded",
        "ServerChaoPowerUp_Succeeded",
        "ServerLogin_Failed",
        "ServerReLogin_Failed",
        "ServerGetNoticeInfo_Failed",
        "ServerGetVersionData_Failed",
        "ServerRetrievePlayerState_Failed",
        "ServerSetTutorialComplete_Failed",
        "ServerSendReviewNotice_Failed",
        "ServerBeforeRankNotice_Failed",
        "ServerGetWheelOptions_Failed",
        "ServerCommitWheelSpin_Failed",
        "ServerStartAct_Failed",
        "ServerContinue_Failed",
        "ServerPostGameResults_Failed",
        "ServerGetMileageData_Failed",
        "ServerGetDailyMissionData_Failed",
        "GetRingItemList_Failed",
        "ServerUpgradeCharacter_Failed",
        "ServerGetLeaderboardEntries_Failed",
        "ServerGetFriendsList_Failed",
        "ServerGetGameFriendsList_Failed",
        "ServerRequestEnergy_Failed",
        "ServerSendInvite_Failed",
        "ServerGetMessageList_Failed",
        "ServerSendMessage_Failed",
        "ServerUpdateMessage_Failed",
        "ServerPreparePurchase_Failed",
        "ServerPurchase_Failed",
        "ServerGetRedStarExchangeList_Failed",
        "ServerRedStarExchange_Failed",
        "ServerGetChaoWheelOptions_Failed",
        "ServerCommitChaoWheelSpin_Failed",
        "ServerGetChaoRentalStates_Failed",
        "ServerEquipChao_Failed",
        "ServerGetChaoPowerUpData_Failed",
        "ServerChaoPowerUp_Failed",
        "OnBeginLoginFlow",
        "OnEndLoginFlow",
        "OnFinishedLoadingRequiredData" };
    #endregion

    #region Singleton

    private static CommunicationErrorWatcher s_instance = null;
    /// <summary>
    /// Null until an instance has woken; refers to the most recently woken one.
    /// </summary>
    public static CommunicationErrorWatcher Instance
    {
        get {return s_instance;}
    }

    #endregion
}
