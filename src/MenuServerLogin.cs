/*
 * Runs the login sequence as a chain of events: each step raises a request event, and the Event_
 * handler for its success or failure raises the next one. Signing into the social platform leads
 * to server login or re-login, required data, player state, roulette and ring item data, then
 * leaderboard refreshes in a coroutine before the flow ends. OnStart blocks buttons, zeroes the
 * system time scale and registers the interests, and OnFinish undoes all three. A failure at any
 * server step goes through Event_ServerLogin_Failed and ends the flow as unsuccessful.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Belletra;

public class MenuServerLogin : MonoBehaviour
{
	/// <summary>
	/// Events handled only while a login runs; each has an Event_ handler of the same name below,
	/// and the whole list is registered in OnStartInner and unregistered in OnFinishInner.
	/// </summary>
	static String[] m_interests = {
		"SPLogin_Success",				// ソーシャルプラットフォームへのログインが成功した時
		"SPLogin_Fail",					// 同上、失敗した時
		"ServerLogin_Succeeded",		// サーバーへのログインが成功した時
		"ServerLogin_Failed",			// 同上、失敗した時
		"ServerReLogin_Succeeded",		// サーバーの再ログインが成功した時
		"ServerReLogin_Failed",			// 同上、失敗した時
		"OnFinishedLoadingRequiredData",// 静的データの読み込み完了した時
		"ServerRetrievePlayerState_Succeeded",	// プレイヤーステート取得が成功した時
		"ServerRetrievePlayerState_Failed",		// 同上、失敗した時
		"ServerGetWheelOptions_Succeeded", // ルーレットデータ取得が成功した時
		"ServerGetWheelOptions_Failed", // 同上、失敗した時
		"GetRingItemList_Succeeded", // スターリングアイテム取得が成功した時
		"GetRingItemList_Failed", // 同上、失敗した時
		"ServerGetChaoWheelOptions_Succeeded",	// カオスルーレットデータ取得が成功した時
		"ServerGetChaoWheelOptions_Failed", // 同上、失敗した時
		"OnLoginDialogClosed", // ログイン画面ダイアログ閉じる時
		"SPLogin_Maintenance", // メンテナンス停止
	};


	// シングルトン
	static MenuServerLogin s_instance = null;

	// ビジー状態か
	public static bool IsBusy { get { if (s_instance) { return s_instance.m_isBusy; } return false; } }

	// 初回でもビジーでもない再開呼び出しか
	public static bool IsResumeCall
	{
		// True only after a login flow has finished at least once and no new flow is running.
		get { if (s_instance) { return !s_instance.m_isFirst && !s_instance.m_isBusy; } return false; }
	}

	// アカウント連携処理中か
	public static bool IsAccountMapping
	{
		get { if (s_instance) { return s_instance.m_isAccountMapping; } return false; }
		set { if (s_instance) { s_instance.m_isAccountMapping = value; } }
	}

	// 起動だけ通信するか
	public static bool IsBoot
	{
		get { if (s_instance) { return s_instance.m_isBoot; } return false; }
		// OR-assignment: setting false never clears the flag; only EndLoginFlows clears it, after
		// a boot login finishes.
		set { if (s_instance) { s_instance.m_isBoot |= value; } }
	}

	// 初回状態に戻す
	public static void Reset()
	{
		if (s_instance)
		{
			// The next flow then uses a full ServerLogin instead of ServerReLogin, and
			// EndLoginFlows may move to the landing page again.
			s_instance.m_isFirst = true;
		}
	}

	// ログイン開始
	public static void OnStart()
	{
		if (s_instance)
		{
			s_instance.OnStartInner();
		}
	}

	// ログイン終了
	public static void OnFinish()
	{
		if (s_instance)
		{
			s_instance.OnFinishInner();
		}
	}

	// Use this for initialization
	void Start()
	{
		// Until this runs, every static member above does nothing or returns false.
		s_instance = this;
	}

	// ログイン開始
	void OnStartInner()
	{
		// A start while already busy is ignored, so two flows never run at once.
		if (!m_isBusy)
		{
			// グローバルで画面操作制限
			GuiTrigger.ButtonBlockOn(GuiTrigger.eButtonBlockMode.Login);

			// グローバルで時間制限
			TimeScaler.SystemScale = 0.0f; 

			m_isBusy = true;

			// メッセージ登録
			RegisterInterests();

			// ログイン開始通知
			NoticeOnBeginLoginFlows();

			// ログイン処理
			Login();
		}
	}

	// 終了
	void OnFinishInner()
	{
		if (m_isBusy)
		{
			// メッセージ登録解除
			UnregisterInterests();

			m_isBusy = false;

			// Raised after m_isBusy is cleared, so listeners already see IsBusy as false.
			EventDispatch.GenerateEvent("ServerLoginFinished");

			// グローバル操作制限解除
			GuiTrigger.ButtonBlockOff(GuiTrigger.eButtonBlockMode.Login);

			// グローバル時間制限解除
			TimeScaler.SystemScale = 1.0f;

			// アカウント連携処理フラグをリセット、エンドシーケンスから呼ばれるので通常はなにもしてない
			if (m_isAccountMapping)
			{
				m_isAccountMapping = false;
			}
		}
	}

	// イベント先登録
	void RegisterInterests()
	{
		foreach (String eventName in m_interests)
		{
			EventDispatch.RegisterInterest(eventName, this);
		}
	}

	// イベント登録解除
	void UnregisterInterests()
	{
		foreach (String eventName in m_interests)
		{
			EventDispatch.UnregisterInterest(eventName, this);
		}
	}

	// ログインシーケンスを開始
	void Login()
	{
		// After a completed flow, the platform's held login data is cleared before signing in
		// again.
		if (!m_isFirst)
		{
			// 内部で一時保持しているデータを削除
			SocialPlatform.ClearLogin();
		}

		// プラットフォームにログインしてなければ
		if (!SocialPlatform.IsLoggedIn)
		{
			// プラットフォームにログインさせる
			SocialPlatform.Login();
		}
		else
		{
			// ログインしていればサーバー側にログイン
			ServerLogin();
		}
	}

	// サーバーログインの開始
	void ServerLogin() {

		// A first login also sends the guest alt id; a re-login sends only the id, alt id and
		// token.
		if (m_isFirst)
		{
			EventDispatch.GenerateEvent(
						"ServerLogin",
						SocialPlatform.Id,
						SocialPlatform.AltId,
						SocialPlatform.AuthToken,
						SocialPlatform.GuestAltId
			);
		}
		else
		{
			EventDispatch.GenerateEvent(
						"ServerReLogin",
						SocialPlatform.Id,
						SocialPlatform.AltId,
						SocialPlatform.AuthToken
			);
		}
	}

	// サーバーの切り替え
	void SwitchServer(Env.ActionServerType actionServer, Env.FileServerType fileServer)
	{
		Env.actionServerType = actionServer;
		Env.fileServerType = fileServer;
		// Counted so that the version-mismatch retry in Event_ServerLogin_Failed happens at most
		// once; nothing here resets the count.
		m_numSwitchServer ++;
	}

	// ログイン制御開始告知
	void NoticeOnBeginLoginFlows()
	{
		EventDispatch.GenerateEvent("OnBeginLoginFlow");
	}

	// ログイン制御終了告知
	void NoticeOnEndLoginFlows(bool isSuccess, bool isChange)
	{
		MenuLoginManager.Instance.Hide();

		EventDispatch.GenerateEvent("OnEndLoginFlow",
									isSuccess,
									isChange);
	}

	// ソーシャルプラットフォームログイン成功処理
	void Event_SPLogin_Success(bool isChange)
	{
		//イベント中でのユーザー切替えの場合、サーバーアクセスはイベント側で行うのでここで処理を完了する。
		if (isChange)
		{
			// A user switch inside an event ends the flow as a success with the change flag set,
			// and no server calls are made.
			NoticeOnEndLoginFlows(true, true);
			return;
		}

		ServerLogin();
	}

	// ソーシャルプラットフォームログイン失敗処理
	void Event_SPLogin_Fail(SocialPlatform.SPError spError)
	{
		Debug.Log(string.Format("Login failed with status {0}", spError));

		NoticeOnEndLoginFlows(false, false);
	}

	// ログインダイアログ完了処理
	void Event_OnLoginDialogClosed()
	{
		// 中では通信してないのでチェックは省く
		Login();
	}

	// サーバーログイン成功処理
	void Event_ServerLogin_Succeeded()
	{
		// 必須データを読み込み、プレイヤーステートの取得へ
		EventDispatch.GenerateEvent(
					"LoadRequiredData",
					MenuLoadRequiredData.emTarget.All,
					true,
					true
		);
	}

	// サーバーログイン失敗処理
	void Event_ServerLogin_Failed(ServerInterface.StatusCode statusCode)
	{
		// アプリとの整合性チェックエラーであればサーバーを変更して再度ログイン
		if (statusCode == ServerInterface.StatusCode.VersionForApplication && m_numSwitchServer == 0)
		{
			// Example: the first VersionForApplication error finds the count at 0, so it switches
			// both servers and retries; a second one finds the count at 1 and ends the flow as
			// failed. Re-login and later step failures also come here, so they get the same single
			// retry.
			SwitchServer(Env.ActionServerType.APPLICATION, Env.FileServerType.APPLICATION);
			ServerLogin();
		}
		else
		{
			Debug.Log(string.Format("Login failed with status {0}", statusCode));
			NoticeOnEndLoginFlows(false, false);
		}
	}

	// サーバー再ログイン成功処理
	void Event_ServerReLogin_Succeeded()
	{
		// フォアグラウンド時
		if (GameState.GetMode() == GameState.Mode.Game)
		{
			// プレイヤーステートを取得
			EventDispatch.GenerateEvent("ServerRetrievePlayerState");
		}
		else
		{
			// Outside game mode, a re-login ends here without refreshing player state, roulettes
			// or leaderboards.
			NoticeOnEndLoginFlows(true, false);
		}
	}

	// サーバー再ログイン失敗処理
	void Event_ServerReLogin_Failed(ServerInterface.StatusCode statusCode)
	{
		Event_ServerLogin_Failed(statusCode);
	}

	// 必須データ読み込み終了処理
	void Event_OnFinishedLoadingRequiredData(bool isCompleted, MenuLoadRequiredData.emTarget target, int count, bool isForce, bool isBackground)
	{
		if (isCompleted)
		{
			ClientDataVersionWatcher.Instance.BeginWatch();
			
			PropertyStore.Load();

			// プレイヤーステートを取得
			EventDispatch.GenerateEvent("ServerRetrievePlayerState");
		}
		else
		{
			// Incomplete loading is reported as OtherError, which never triggers the server
			// switch.
			Event_ServerLogin_Failed(ServerInterface.StatusCode.OtherError);
		}
	}

	// プレイヤーステート取得成功処理
	void Event_ServerRetrievePlayerState_Succeeded(ServerPlayerState playerState)
	{
		// The selected character id must be set before Load runs.
		CharacterManager.SetCurrentCharacterId(playerState.m_selectCharacterId);

		CharacterManager.Singleton.Load();

		EventDispatch.GenerateEvent("ServerGetWheelOptions");
	}

	// プレイヤーステート取得失敗処理
	void Event_ServerRetrievePlayerState_Failed(ServerInterface.StatusCode statusCode)
	{
		Event_ServerLogin_Failed(statusCode);
	}

	// ルーレット取得成功処理、リングアイテムリストの取得へ
	void Event_ServerGetWheelOptions_Succeeded(ServerWheelOptions wheelOptions)
	{
		EventDispatch.GenerateEvent("ServerGetRingItemList");
	}

	// ルーレット取得失敗処理
	void Event_ServerGetWheelOptions_Failed(ServerInterface.StatusCode statusCode)
	{
		Event_ServerLogin_Failed(statusCode);
	}
	
	// リングアイテムリスト取得成功処理、カオスルーレットの取得へ
	void Event_GetRingItemList_Succeeded(List<ServerRingItemState> ringItemList)
	{
		EventDispatch.GenerateEvent("ServerGetChaoWheelOptions");
	}
	
	// リングアイテムリスト取得失敗処理
	void Event_GetRingItemList_Failed(ServerInterface.StatusCode statusCode)
	{
		Event_ServerLogin_Failed(statusCode);
	}
	
	// カオスルーレット取得成功処理、リーダーボードの取得へ
	void Event_ServerGetChaoWheelOptions_Succeeded(ServerChaoWheelOptions chaoWheelOptions, ServerChaoWheelOptions chaoWheelOptionsRSR)
	{
		// The leaderboard step runs as a coroutine because it polls every frame until each refresh
		// finishes.
		StartCoroutine(Coroutin_BeginRequestLeaderboard());
	}

	// カオスルーレット取得失敗処理
	void Event_ServerGetChaoWheelOptions_Failed(ServerInterface.StatusCode statusCode)
	{
		Event_ServerLogin_Failed(statusCode);
	}

	// リーダーボード取得開始
	private IEnumerator Coroutin_BeginRequestLeaderboard()
	{
		// 1フレーム待機
		yield return null;

		// リーダーボード情報を取得
		MenuLeaderboard.Refresh();

		// リーダーボードの情報を取れるまで待つ
		do
		{
			yield return null;
		}
		while (!MenuLeaderboard.IsFinishRefresh());

		// 前回順位の確認
		bool checkBeforeRank = ServerInterface.SettingState.CheckBeforeRank();
		// When the previous rank needs checking, a second refresh with that flag runs and is
		// waited on in the same way.
		if (checkBeforeRank)
		{
			// 前回順位を指定して更新
			MenuLeaderboard.Refresh(checkBeforeRank);

			// リーダーボードの情報を取れるまで待つ
			do
			{
				yield return null;
			}
			while (!MenuLeaderboard.IsFinishRefresh());
		}

		EndLoginFlows();
	}

	// ログイン処理終了
	void EndLoginFlows()
	{
		// ブートログインではトップへ行かない
		if (m_isBoot)
		{
			// A boot login raises FinishBootLogin instead of changing menus, then clears the boot
			// flag.
			EventDispatch.GenerateEvent("FinishBootLogin");
			m_isBoot = false;
		}
		else
		{
			// 初回ログインフラグ、アカウント連携処理中でなければトップへ
			// ＦｉｒｓｔＳｔａｒｔのシーケンス中でなければ
			if (m_isFirst && !m_isAccountMapping && !MenuFirstStart.IsStarted())
			{
				Debug.Log("MenuServerLogin.Event_ServerGetChaoWheelOptions_Succeeded:MoveToLandingPage");
				MenuStack.MoveToLandingPage();
				// The menu is usable from here: the back key may open the quit dialog.
				if (MenuQuitGameManager.Instance != null)
				{
					MenuQuitGameManager.Instance.IsReady = true;
				}
			}
			else
			{
				Debug.Log("MenuServerLogin.Event_ServerGetChaoWheelOptions_Succeeded:no MoveToLandingPage");
			}
		}

		// 初回不使用
		m_isFirst = false;

		// ログイン終了通知
		NoticeOnEndLoginFlows(true, false);
	}

	// Maintenance処理
	void Event_SPLogin_Maintenance()
	{
		// Shows the maintenance notice, waits until the watcher is idle, then opens the login
		// screen; closing that dialog calls Login again through Event_OnLoginDialogClosed.
		StartCoroutine(WaitMaintenance());
	}
	
	// Maintenance処理
	IEnumerator WaitMaintenance()
	{
		// 待機する。
		string message = LanguageStrings.First.GetString("MAINTENANCE");
		CommunicationErrorWatcher.Instance.DisplayNoticeDialog
		(
			message,
			true,
			false,
			false,
			delegate()
			{
				// エラーダイアログを閉じる。
				CommunicationErrorWatcher.Instance.HideNoticeDialog();
			}
		);

		// アイドルになるまで待つ
		while (!CommunicationErrorWatcher.Instance.IsIdling())
		{
			yield return null;
		}

		// ログイン画面作る
		MenuLoginManager.Instance.Show(MenuLoginManager.Mode.INIT);
	}

	// ビジー中か
	private bool m_isBusy = false;

	// 初回か
	private bool m_isFirst = true;

	// アカウント連携処理中
	private bool m_isAccountMapping = false;

	// サーバー切替数
	private int m_numSwitchServer = 0;

	// ブートか
	private bool m_isBoot = false;
}
