/*
 * Implements the LINE-backed SocialPlatform by driving the HSP SDK. Most operations start an
 * asynchronous SDK call with this object as the callback, and the matching On* method turns the
 * result into an EventDispatch event. Login is a chain: LoginImpl leads to OnLogin, and for an
 * authorized account it goes on through OnMyProfileLoad and OnMidsReceive before success is
 * announced and friends are refreshed. Friend lists, rankings and guest account mapping likewise
 * span several callbacks, which share state through inherited fields such as m_state, m_altId,
 * m_friends, the m_ranking* fields and the account mapping flags. InitImpl must run first, because
 * it creates the SDK instance and the LAN behaviour that other methods use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// LINE依存 SocialPlatform の実装
/// </summary>
public class LINEPlatform
	: SocialPlatform, 
	HSPLine.HSPQueryLineFriendsCB,
	HSPCore.HSPLoginCB,
	HSPCore.HSPRequestMappingToAccountCB,
	HSPCore.HSPSuspendCB,
	HSPLine.HSPRegisterLineTimelineActivityCB,
	HSPLine.HSPSendAppLinkMessageCB,
	HSPRanking.HSPLoadRankingCB,
	HSPRanking.HSPQueryScoresByScopeCB,
	HSPProfile.HSPLoadProfilesCB,
	HSPMyProfile.HSPLoadMyProfileCB,
	HSPPayment.HSPPurchaseCB,
	HSPLine.HSPQueryMidsCB,
	HSPItemDelivery.HSPRequestItemDeliveryCB
{
	// for customized LAN SDK
	LGLANUnityBehavior mLanBehavior;

	/// <summary>
	/// 初期化を行います
	/// </summary>
	/// <param name="owner">ユーザー待受オブジェクト</param>
	/// <param name="gameNo">LINEゲームサーバ上のゲーム番号</param>
	/// <param name="gameID">LINEゲームサーバ上のゲームID</param>
	/// <param name="ver">課金の可不可制御を行うゲームのバージョン</param>
	protected override void InitImpl(MonoBehaviour owner, int gameNo, string gameID, string ver)
	{
		// The static game ID and the shared instance's fields are set before the SDK instance is
		// created. m_ownerBehaviour is the host later used to run coroutines for purchases and
		// friend images.
		SocialPlatform.m_gameID = gameID;
		SocialPlatform.m_inst.GameNo = gameNo;
		SocialPlatform.m_inst.m_ownerBehaviour = owner;
		// The HSPCore instance must exist before the listener registrations below, which go
		// through HSPCore.GetInstance().
		HSPCore.CreateInstance(gameNo, gameID, ver);

		HSPMyProfile.AddMyProfileChangeListener(new LineCallbacks.MyProfileListener());

		HSPCore.GetInstance().AddAfterLogoutListener(new LineCallbacks.MyGenericListener());
		HSPCore.GetInstance().AddAfterResetAccountListener(new LineCallbacks.MyGenericListener());
		HSPCore.GetInstance().AddBeforeLogoutListener(new LineCallbacks.MyGenericListener());
		
		// initializes properties specific to Apollo.
		SocialPlatform.m_inst.InitApollo();
		
		// initializes properties depending on Launch type.
		if (HSPConfiguration.GetInstance().IsRealLaunchingZone()) {
			// The launch zone decides both the short URL and the zone label. OnLogin repeats the
			// same check to pass the matching label to initLANSDK.
			SocialPlatform.m_shortURL = "http://link.example/a45";
			SocialPlatform.m_inst.m_launchZone = "REAL";
		} else {
			SocialPlatform.m_shortURL = "http://link.example/a44";
			SocialPlatform.m_inst.m_launchZone = "ALPHA";
		}

		// initialize LAN sdk.
		GameObject objLan = new GameObject (LGLANUnityBehavior.gGameObjectName);
		// The LAN behaviour lives on its own GameObject. mLanBehavior is used by the Show* board
		// methods and is initialised with the member ID in OnLogin, so those methods need InitImpl
		// to have run.
		mLanBehavior = objLan.AddComponent<LGLANUnityBehavior> ();
	}

	/// <summary>
	/// ログイン処理
	/// </summary>
	protected override void LoginImpl()
	{
		// A second login while already logged in is rejected with an event rather than an
		// exception. OnLogin's automatic retry also passes through this check.
		if (m_loggedIn)
		{
			EventDispatch.GenerateEvent("SPLogin_InvalidCall", null);
			return;
		}	
		// The result arrives later in OnLogin, with this object as the callback. m_state stays
		// LoggingIn until a callback in that chain changes it.
		m_state = SPSessionState.LoggingIn;
		HSPCore.GetInstance().Login(true, this);

	}
	
	/// <summary>
	/// 終了処理
	/// </summary>
	protected override void FinalImpl()
	{
		// Only the payment service is closed here; the SDK instance and the LAN GameObject created
		// in InitImpl remain.
		HSPPayment.ClosePaymentService();
	}

	/// <summary>
	/// ゲストとしてログイン中のアカウントと、ログイン中の現アカウントをマージする処理
	/// </summary>
	/// <param name="doReset">ゲームデータをリセットするか否か</param>
	protected override void LoginUpgradeGuestImpl(bool doReset)
	{
		// The flag is cleared in OnIdpIDMap, which ends each mapping request whether it succeeds
		// or fails.
		if (m_isAccountMapping)	return;		// ゲストアカウントマッピング処理中は再実行しない。
		
		if (m_isGuest && m_loggedIn)
		{
			// doReset is kept for OnIdpIDMap, which on success uses it to choose between resetting
			// the game and restarting login. Only a logged-in guest may upgrade; any other caller
			// gets SPLoginUpgrade_InvalidCall.
			m_isAccountMappingReset = doReset;
			HSPCore.GetInstance().RequestMappingToAccount(this);
			m_isAccountMapping = true;
		}else{
			EventDispatch.GenerateEvent("SPLoginUpgrade_InvalidCall", null);
		}
	}

	/// <summary>
	/// ログイン中ユーザーのフレンドリストを再取得する処理
	/// </summary>
	protected override void RefreshFriendsImpl()
	{
		// Friends can only be fetched for a logged-in non-guest. OnMidsReceive relies on this,
		// because it only runs after an authorized login.
		if (m_isGuest || !m_loggedIn)
		{
			EventDispatch.GenerateEvent("SPRefreshFriends_InvalidCall", null);
			return;
		}
		// FetchingFriendsFirst tells OnFriendsReceive that this reply replaces m_friends. The
		// first page asks for 10 friends from offset 0, and OnFriendsReceive requests any
		// remainder in one further call.
		m_state = SPSessionState.FetchingFriendsFirst;


		HSPLine.QueryLineFriends(0, 10, this);

	}

	/// <summary>
	/// Web View の起動
	/// </summary>
	/// <param name="url">開きたいURL</param>
	/// <returns>成否</returns>
	protected override bool LaunchWebViewImpl(string url)
	{
		// Builds a webview UI URI that carries the URL as its weburl parameter. The return value
		// is whatever the launcher reports.
		HSPUiUri uri = HSPUiFactory.GetUiUri("webview");
		uri.SetParameter("weburl", url);
		return HSPUiLauncher.GetInstance().Launch(uri);
	}
		
	/// <summary>
	/// Web Viewが表示中か否か
	/// </summary>
	/// <returns>表示中であれば true </returns>
	protected override bool IsShowWebViewImpl()
	{
		return HSPUiLauncher.GetInstance().IsShow();
	}

	/// <summary>
	/// おしらせを表示する
	/// </summary>
	protected override void ShowNoticeImpl()
	{
		// The board name string selects what the LAN behaviour shows; ShowHelpImpl differs only in
		// the name it passes.
		mLanBehavior.showBoard ("notice");
	}

	/// <summary>
	/// ヘルプを表示する
	/// </summary>
	protected override void ShowHelpImpl()
	{
		mLanBehavior.showBoard ("help");
	}

	/// <summary>
	/// 資金決済法を表示する
	/// </summary>
	protected override void ShowSikinImpl()
	{
		// The localized LEGAL_MESSAGE_1 text is passed alongside the terms ID. ShowEbizRuleImpl
		// follows the same pattern with LEGAL_MESSAGE_2.
		string property = LanguageStrings.First.GetString("LEGAL_MESSAGE_1");
		mLanBehavior.showBoardWithTermsId("terms", "LGSDS_sikin", property);
	}
	
	/// <summary>
	/// サービス利用規定を表示する
	/// </summary>
	protected override void ShowEbizRuleImpl()
	{
		string property = LanguageStrings.First.GetString("LEGAL_MESSAGE_2");
		mLanBehavior.showBoardWithTermsId("terms", "LGAPP_ebiz_rules", property);
	}

	/// <summary>
	/// 商品を購入する
	/// </summary>
	/// <param name="storeProductId">商品ID</param>
	/// <returns>コルーチン</returns>
	protected override IEnumerator DoPurchaseImpl(string storeProductId)
	{
		// The login menu is shown in RESUME mode, and the coroutine then yields one frame at a
		// time until the menu is no longer busy. The do-while yields at least once, so the
		// purchase starts no earlier than the next frame. The outcome arrives in OnPurchase.
		MenuLoginManager.Instance.Show(MenuLoginManager.Mode.RESUME);
		do yield return null; while(MenuLoginManager.Instance.IsBusy());

		HSPPayment.Purchase(storeProductId, this);
	}

	/// <summary>
	/// LINEのタイムラインへの投稿を行う
	/// </summary>
	/// <param name="type">投稿の種別</param>
	/// <param name="param">オブジェクト</param>
	protected override void RegisterTimelineImpl(TimelineType type, string param)
	{
		// Indexing the dictionary throws KeyNotFoundException for a TimelineType that has no
		// action ID entry.
		long actionId = SocialPlatform.s_timelineDic[type];
		Debug.Log("[SocialPlatform.RegisterTimelineImpl] type="+type.ToString()+"("+actionId.ToString()+"), param="+((param!=null)?param:"null"));
		string title=LanguageStrings.First.GetString("TIMELINE_TITLE");
		string text1=LanguageStrings.First.GetString("TIMELINE_TEXT1");
		string text2=LanguageStrings.First.GetString("TIMELINE_TEXT2");
		string url = "http://cdn.example/tl/Timeline_Icon_190.png";
		// The member list is empty, and ext holds the object key only when param is non-null. The
		// outcome is reported through OnLineTimelineActivityRegistered as TimelineSuccess or
		// TimelineFailed.
		List<long> memberNoList = new List<long>();
		Dictionary<string, string> ext = new Dictionary<string, string>(1);
		if( param!=null ){
			ext.Add("object", param);
		}
		HSPLine.RegisterLineTimelineActivity(
			actionId, memberNoList, ext, 
			title, text1, text2,
			string.Empty, string.Empty, // text3, text4 
			string.Empty, string.Empty, // linkUrl, linkText
			url, 190, 190, // url, width, height
			this);
	}
	
	/// <summary>
	/// LINEトーク内への、ランクアップ報告を行う
	/// </summary>
	/// <param name="memberNo">送信したい宛先のmemberNo</param>
	/// <param name="myName">自分の名前</param>
	protected override void RegisterRankupMessageImpl(long memberNo, string myName)
	{
		Debug.Log("[SocialPlatform.RegisterRankupMessageImpl]");
		string title=LanguageStrings.First.GetString("TALK_TITLE");
		string btext=LanguageStrings.First.GetString("TALK_RANKUP");
		// Example: with myName Ann and a body text of "{0} ranked up", the title becomes the
		// TALK_TITLE text, a newline, then "Ann ranked up".
		btext = btext.Replace("{0}", myName);
		title = title + "\n" + btext;	// it is fair use of body strings for calc size hack.

		// because body calclation method depends on platform, write a amigure params for Android.
		btext = string.Empty;
		string sub ="";
		// The message goes to exactly one recipient, and the result comes back through
		// OnMessageSend.
		List<long> memberNoList = new List<long>(1);
		memberNoList.Add(memberNo);
		
		// btext is empty by now, so linktext is just a space followed by the short URL in
		// parentheses, and the body argument below is empty.
		var linktext = btext + " (" + SocialPlatform.ShortURL + ")";
		HSPLine.SendAppLinkMessageWithMemberNo(memberNoList, 
		                                       title, string.Empty, btext, linktext, null,
		                                       sub, sub, this);
	}
		
	/// <summary>
	/// フレンドの情報を更新します
	/// </summary>
	protected override void FetchFriendsScoresImpl()
	{
		// Guests and logged-out users get SPFetchFriendsScores_InvalidCall. Otherwise success is
		// raised whatever the friend count, with no SDK call.
		if (m_isGuest || !m_loggedIn)
		{
			EventDispatch.GenerateEvent("SPFetchFriendsScores_InvalidCall", null);
			return;
		}
		if (m_friends.Count > 0)
		{
			// スコアの取得はゲーム側で行うので、ここでは何も行わずに成功通知
			EventDispatch.GenerateEvent("SPFetchFriendsScores_Success", null);
		}else{
			EventDispatch.GenerateEvent("SPFetchFriendsScores_Success", null);
		}
	}

	/// <summary>
	/// ランキングを取得します
	/// </summary>
	/// <param name="index">開始インデックス</param>
	/// <param name="count">取得数</param>
	/// <param name="isFullData">詳細データも取るか</param>
	protected override void QueryRankingImpl(int index, int count, bool isFullData)
	{
		// Index, count and the full-data flag are stored because the reply comes through two or
		// three callbacks. OnRankingLoad uses the index and count, and OnScoresReceive uses the
		// flag.
		m_rankingIndex = index;
		m_rankingCount = count;
		m_isRankingFullData = isFullData;

		// The ranking is loaded for m_gameNo, and its result arrives in OnRankingLoad.
		HSPRanking.LoadRanking(m_gameNo, 1, this);
	}

	/// <summary>
	/// LINE依存 サスペンド処理を実装します
	/// </summary>
	protected override void SuspendImpl(){
		// The result is only logged, in OnSuspend.
		HSPCore.GetInstance().Suspend(this);
	}
	
	/// <summary>
	/// ゲームサーバーのホストURLを取得する
	/// </summary>
	/// <returns>ホストURL</returns>
	protected override string GetGameServerURLImpl()
	{
		// A server address is returned only while HSPCore is in the logged-in state, and an empty
		// address becomes null, so callers need to test for null alone. Example: before login, or
		// when the address is an empty string, the result is null.
		if (HSPCore.GetInstance().GetState() == HSPCore.HSPState.STATE_LOGGED_IN)
		{
			HSPServiceProperties	serviceProp = HSPCore.GetInstance().GetServiceProperties();
			string gameServer = serviceProp.GetServerAddress(HSPServiceProperties.HSPServerName.SERVER_SERVICE_GAME);
			if (gameServer != null && gameServer == string.Empty) gameServer = null;
			return gameServer;
		}
		
		return null;
	}

	/// <summary>
	/// 商品の購入を開始する
	/// </summary>
	/// <param name="storeProductId">The MarketIDが入っています。</param>
	protected override void PurchaseImpl(string storeProductId)
	{
		Debug.Log ("[SocialPlatform.PurchaseImpl] storeProductId :"+storeProductId);
		// DoPurchase runs as a coroutine on the owner behaviour set in InitImpl, so the purchase
		// can wait across frames without blocking the caller.
		m_ownerBehaviour.StartCoroutine(DoPurchase(storeProductId));
	}

	#region HSPCore.HSPLoginCB
	/// <summary>
	/// ログインの結果を受信したらコールバックされます
	/// </summary>
	/// <param name="result">ログインの結果</param>
	public void OnLogin(HSPResult result, bool isPlayable)
	{
		Debug.Log("[Callback] OnLogin ["+result.GetCode()+"], success:"+result.IsSuccess()+", "+result);

		if (result.IsSuccess())
		{
			// On success, the member number and the ticket identify the user to the game server.
			// The ticket itself is not logged, only whether one was received.
			long memberNo = HSPCore.GetInstance().GetMemberNo();
			Debug.Log("[MemberNo]  : "+memberNo);

			string accessToken = HSPCore.GetInstance().GetTicket();
			Debug.Log("[Ticket]  : "+(string.IsNullOrEmpty(accessToken) ? "none" : "received"));

			// HSPLine.IsAccountAuthorized() : ログインユーザがロールアウト済みの認証キーか否か
			// => LINE認証モードかどうかを判定できる。
			bool isAuthorized = HSPLine.IsAccountAuthorized();
			Debug.Log("[HSPLine.IsAccountAuthorized]  : "+isAuthorized);

			// この時点で、ログインしているアカウントが、ゲームサーバから見た、ユーザID（memberNo）それと認証トークン（FGW Ticket）が決まる
			// この習得したデータを、ゲームサーバとの通信に使う。
			if (m_isAccountMapping)
			{
				// During guest account mapping, this login only records the guest member number,
				// and only if none is set yet. It leaves the session fields, m_state and events
				// untouched, and OnIdpIDMap continues the flow.
				if (m_guestAltId == null)
					m_guestAltId = memberNo.ToString(); 
				Debug.Log("This Login called RequestMappingToAccount. This is Guest Account.");
				Debug.Log("[Guest MemberNo]  : "+m_guestAltId);
			}
			else {
				// isNewSession must be computed before m_altId is overwritten below. It is true
				// when no mapping is in progress and an earlier, different member was logged in.
				// Example: with m_altId "100" and a new memberNo of 200 it is true, so success is
				// raised at once with true and the profile and MID lookups are skipped. An empty
				// m_altId, as after a failed login or a mapping reset, makes it false.
				bool isNewSession = ((!MenuServerLogin.IsAccountMapping) && (m_altId != string.Empty) && (m_altId != memberNo.ToString()));
				
				// 必要情報をメンバに保持
				m_altId = memberNo.ToString();
				m_authToken = accessToken;
				m_isGuest = !isAuthorized;
				m_loggedIn = true;

				// The LAN SDK is initialised with the new member ID and the same zone label that
				// InitImpl chose.
				if (HSPConfiguration.GetInstance().IsRealLaunchingZone()) {
					mLanBehavior.initLANSDK("LGSDS", m_altId, "REAL");
				} else {
					mLanBehavior.initLANSDK("LGSDS", m_altId, "ALPHA");
				}

				// There are three outcomes. A member change reports SPLogin_Success with true. An
				// authorized account continues to OnMyProfileLoad and then OnMidsReceive before
				// success is raised. Any other account is treated as a guest and succeeds at once
				// with false.
				if (isNewSession)
				{
					EventDispatch.GenerateEvent("SPLogin_Success", true);
				}
				else if (isAuthorized)  // ゲームアカウント認証済み
				{
					// ログインに必要なプロフィールが揃っていなかったので
					// 追加取得する
					HSPMyProfile.LoadMyProfile(this);
				}
				else
				{
					// ゲストアカウントと考えて良い
					m_guestAltId = memberNo.ToString();
					// Only the guest and failure paths set Idle here. The authorized path leaves
					// m_state at LoggingIn until OnMidsReceive or OnMyProfileLoad changes it.
					m_state = SPSessionState.Idle;
					EventDispatch.GenerateEvent("SPLogin_Success", false);
				}
			}
		}
		else
		{

			// Failure codes are split into the two groups the code names version update and forced
			// close on maintenance. Either group triggers an immediate LoginImpl retry and raises
			// no failure event.
			bool isVersionUpdate = (result.GetCode() == 8195 || 
			                        result.GetCode() == 8194);
			bool isForceCloseOnMaintenace = (result.GetCode() == 8196 ||
			                                 result.GetCode() == 8197 ||
			                                 result.GetCode() == 8198);

			bool isVersionFatal = isVersionUpdate | isForceCloseOnMaintenace;

			// バージョンアップ・メンテ時はログインを自動リスタート
			if (isVersionFatal) {
				Debug.Log("[Callback] OnLogin : version update later -> login restart");
				// The retry goes through LoginImpl's check, which raises SPLogin_InvalidCall
				// instead if m_loggedIn is still true from an earlier session.
				LoginImpl();
				return;
			}
			else {
			SocialPlatform.SPError error = SocialPlatform.SPError.Unknown;
			
			// Only the NSURLErrorDomain domain maps to NetworkError; every other failure reports
			// Unknown.
			string domain = result.GetDomain();
			if ( domain == "NSURLErrorDomain")
			{
				error = SocialPlatform.SPError.NetworkError;
			}
			Debug.Log("[Callback] OnLogin : Error Domain :  "+result.GetDomain());
			Debug.Log("[Callback] OnLogin : Error Code :  "+result.GetCode());
			
			// 必要情報をクリア
			m_loggedIn = false;
			// Session fields are cleared, so with m_altId empty the next successful login does not
			// count as a new session.
			m_isGuest = true;
			m_altId = string.Empty;
			m_authToken = string.Empty;
			
			m_state = SPSessionState.Idle;
			
			// The error is wrapped in an object array, the same argument form used by the other
			// SPLogin_Fail events.
			object[] args = new object[] { error };
			EventDispatch.GenerateEvent("SPLogin_Fail", args);
			}
		}
	}

	#endregion
	
	#region HSPMyProfile.HSPLoadMyProfileCB
	/// <summary>
	/// マイプロフィールを受信したらコールバックされます
	/// </summary>
	/// <param name="myProfile">マイプロフィール</param>
	/// <param name="result">マイプロフィール取得結果</param>
	public void OnMyProfileLoad(HSPMyProfile myProfile, HSPResult result)
	{
		// Ｈ研プロフィール取得処理
		if (result.IsSuccess())
		{
			// A fresh profile is built from the SDK's data. This player is always marked as
			// playing this game, and its MID is filled in later by OnMidsReceive.
			m_myProfile = new SocialPlatform.SPProfile();
			m_myProfile.m_altId = myProfile.GetMemberNo().ToString();
			m_myProfile.m_displayName = myProfile.GetNickname();
			m_myProfile.m_thumbnailPictureUrl = myProfile.GetProfileImageURL(true);
			m_myProfile.m_pictureUrl = myProfile.GetProfileImageURL(false);
			m_myProfile.m_isPlayingThisGame = true;
			
			Debug.Log("[Callback] MyProfile  :"+m_myProfile.m_displayName);
			Debug.Log("[Callback] MyProfile P:"+m_myProfile.m_thumbnailPictureUrl);
						
			// LINE MID CHG
			List<long> memberNoList = new List<long>();
			// m_altId was set from the member number in OnLogin, so parsing it back yields the
			// same long. The query is for this player only.
			memberNoList.Add(long.Parse(m_altId));
			HSPLine.QueryMids(memberNoList, this);
		}
		else
		{
			// 既に自動ログインで登録済みなので、取得ができなかったのは
			// 致命的ではないが、念の為ログイン失敗とみなすが。
			Debug.Log("[Login P] Profile : error");
			// Only m_loggedIn and m_state are reset; m_altId and the ticket stored by OnLogin are
			// kept.
			m_loggedIn = false;
			m_state = SPSessionState.Idle;
			object[] args = new object[] { SocialPlatform.SPError.MyProfileFailed };
			EventDispatch.GenerateEvent("SPLogin_Fail", args);
		}
	}
	#endregion //HSPMyProfile.HSPLoadMyProfileCB
	#region HSPLine.HSPQueryMidsCB
	/// <summary>
	/// This is the final step of the authorized login chain: the MID mapped to this player's member
	/// number becomes both m_id and the profile's ID. A match raises SPLogin_Success with false and
	/// starts a friend refresh, while a missing entry raises SPLogin_Fail with QueryMidFailed. The
	/// result flag is only logged; the outcome depends on the dictionary lookup alone.
	/// </summary>
	public void OnMidsReceive( Dictionary<long, string> midDictionary, HSPResult result ){
		
		Debug.Log ("[Callback] OnMidsReceive : "+result+", count : "+midDictionary.Count);
		
		// 自分の情報についてはもう確定させてある。
		string	mids;
		long longAltId = long.Parse(m_altId);

		Debug.Log("[Login QM] memberNo : "+longAltId);

		if (midDictionary.TryGetValue(longAltId, out mids))
		{
			Debug.Log ("[Login QM] Mid : " + mids);
			m_id = mids;
			m_myProfile.m_id = mids;
			
			m_state = SPSessionState.Idle;
			
			// 情報が取れたので、ログイン終了。
			EventDispatch.GenerateEvent("SPLogin_Success", false);
			
			// ログインに成功したら、フレンドの情報も更新しておく。
			RefreshFriendsImpl();
		}
		else
		{
			// 情報が取ることができない事は完全にエラー。終了。
			m_state = SPSessionState.Idle;
			Debug.Log("[Login QM] Mid : No Mid found");
			object[] args = new object[] { SocialPlatform.SPError.QueryMidFailed };
			EventDispatch.GenerateEvent("SPLogin_Fail", args);
		}
	}
	#endregion
	#region HSPCore.HSPRequestMappingToAccountCB
	/// <summary>
	/// IDマッピングの結果を受信したらコールバックされます
	/// </summary>
	/// <param name="result">IDマッピングの結果</param>
	public void OnIdpIDMap(HSPResult result)
	{
		Debug.Log ("[Callback] OnIdpIDMap : " + result);

		// Mapping is over whatever the result, so LoginUpgradeGuestImpl may be called again.
		m_isAccountMapping = false;
		if (result.IsSuccess())
		{
			// With reset requested, m_altId is emptied so that the next OnLogin will not treat the
			// login as a new session, and RequestGameReset is raised.
			if (m_isAccountMappingReset)
			{
				// ログインメニューがビジー状態ならば終了させる
				if(MenuLoginManager.Instance.IsBusy()){
					MenuLoginManager.Instance.Hide();
				}
				
				// ReSet処理
				m_isAccountMappingReset = false;

				// マッピングを失ったセッション情報のみを削除する
				m_altId = string.Empty;
				// -> この状態でServerLoginCanEnterButtonFunction(CallBack)->LoginState.LoginedFromRepository->LoginState.LoginWithOnlySyncPointToServer
				//    と実行されて、　LINEPlatform.Login()が実行される。
				
				EventDispatch.GenerateEvent("RequestGameReset");
			}
			else
			{
				// Guest status is rechecked after mapping. Setting
				// MenuServerLogin.IsAccountMapping to true makes isNewSession false in OnLogin on
				// the login that follows.
				m_isGuest = !HSPLine.IsAccountAuthorized();
				Debug.Log("[Callback] OnIdpIDMap -> Restart Login");

				SocialPlatform.ResetLogin();
				MenuServerLogin.IsAccountMapping = true;
				
				// If the login menu is busy, login is restarted directly; otherwise the menu is
				// shown in ACMAP mode. SPLoginUpgrade_Success is raised in both cases.
				if(MenuLoginManager.Instance.IsBusy()){
					LoginImpl();
				}else{
					Debug.Log("[Callback] OnIdpIDMap -> MenuLoginManager.Instance.Show");
					MenuLoginManager.Instance.Show(MenuLoginManager.Mode.ACMAP);
				}
				
				EventDispatch.GenerateEvent("SPLoginUpgrade_Success", null);
			}
		}
		else
		{
			// On failure or cancel, login restarts only if the login menu is busy, and no failure
			// event is raised.
			Debug.Log("[Callback] OnIdpIDMap -> Cancel");
			if( MenuLoginManager.Instance.IsBusy()){
				LoginImpl();
			}
		}
	}
	#endregion
	#region HSPLine.HSPQueryLineFriendsCB
	/// <summary>
	/// フレンドリストを受信したらコールバックされます
	/// </summary>
	/// <param name="lineFriends">LINEフレンド情報リスト</param>
	/// <param name="totalLineFriendCount">	指定した位置以降のLINEフレンド数</param>
	/// <param name="result">フレンドリスト取得の処理結果</param>
	/// HSPLine.HSPQueryLineFriendsCB
	public void OnFriendsReceive(List<HSPLine.HSPLineProfile> lineFriends,
	                                    int totalLineFriendCount, HSPResult result)
	{
		Debug.Log ("[Callback] OnFriendsReceive : " + result);
		Debug.Log("[Callback] totalLineFriendCount : "+totalLineFriendCount);
		if (result.IsSuccess())
		{
			// 初回
			if (m_state == SPSessionState.FetchingFriendsFirst)
			{
				List<SPProfile> friends = new List<SPProfile>();
				foreach (var lineFriend in lineFriends)
				{
					Debug.Log ("[Callback] lineFriend : "+lineFriend);
					SPProfile friend = new SPProfile();
					friend.m_altId = lineFriend.GetMemberNo().ToString();
					Debug.Log("[Callback] lineFriend mem NO: "+friend.m_altId);
					friend.m_id = lineFriend.GetMid();
					friend.m_displayName = lineFriend.GetDisplayName();
					friend.m_pictureUrl = lineFriend.GetPhotoUrl(false);
					friend.m_thumbnailPictureUrl = lineFriend.GetPhotoUrl(true);
					// A member number of -1 marks a friend who does not play this game; any other
					// value counts as playing.
					friend.m_isPlayingThisGame = (lineFriend.GetMemberNo() != -1);
					
					friends.Add(friend);
				}
				
				// フレンド情報を格納
				m_friends = friends;
				
				// Example: with 25 friends in total and 10 returned, the remaining 15 are
				// requested from offset 10 in one call, and that reply lands in the append branch.
				// With 10 or fewer in total, the refresh completes now.
				if (totalLineFriendCount > friends.Count)
				{
					// 残りも取る必要があるのでフェッチを続ける
					m_state = SPSessionState.FetchingFriendsNext;
					HSPLine.QueryLineFriends(friends.Count, totalLineFriendCount - friends.Count, this);
				}
				else
				{
					// 完了
					OnFriendsRefreshComplete();
				}
					
			}
			// 残り
			else
			{
				// Whatever this page contains, the refresh is completed after it, and no further
				// page is requested.
				foreach (var lineFriend in lineFriends)
				{
					Debug.Log ("[Callback] lineFriend : " + lineFriend);
					SPProfile friend = new SPProfile();
					friend.m_altId = lineFriend.GetMemberNo().ToString();
					friend.m_id = lineFriend.GetMid();
					friend.m_displayName = lineFriend.GetDisplayName();
					friend.m_pictureUrl = lineFriend.GetPhotoUrl(false);
					friend.m_thumbnailPictureUrl = lineFriend.GetPhotoUrl(true);
					
					friend.m_isPlayingThisGame = (lineFriend.GetMemberNo() != -1);
					
					m_friends.Add(friend);
				}
				
				// 完了
				OnFriendsRefreshComplete();
			}
		}
		else
		{
			// A failure in either phase sets Idle and raises SPRefreshFriends_Fail with Unknown,
			// and m_friends keeps whatever it held.
			m_state = SPSessionState.Idle;
			object[] args = new object[] { SocialPlatform.SPError.Unknown };
			EventDispatch.GenerateEvent("SPRefreshFriends_Fail", args);
		}
	}
	#endregion
	#region HSPLine.HSPRegisterLineTimelineActivityCB
	/// <summary>
	/// タイムラインへメッセージを登録したらコールバックされます
	/// </summary>
	/// <param name="result">	タイムラインへメッセージ登録の処理結果</param>
	public void OnLineTimelineActivityRegistered(HSPResult result)
	{
		Debug.Log("[Callback] OnLineTimelineActivityRegistered ["+result.GetCode()+"], success:"+result.IsSuccess()+", "+result);

		if (result.IsSuccess()) {
			EventDispatch.GenerateEvent("TimelineSuccess");
		}else{
			EventDispatch.GenerateEvent("TimelineFailed");
		}
	}
	#endregion
	#region HSPLine.HSPSendAppLinkMessageCB
	/// <summary>
	/// テキストを送信したらコールバックされます
	/// </summary>
	/// <param name="result">テキストの送信結果</param>
	public void OnMessageSend(HSPResult result)
	{
		
		Debug.Log("[Callback] OnMessageSend "+(result.IsSuccess()? "success":"faild") +": "+result);
		if( result.IsSuccess() ){
			EventDispatch.GenerateEvent("RankupMessageSuccess");
		}else{
			// Only result code 4097 is reported as NetworkError; other failures report Unknown.
			// Unlike the login events, the error is passed directly rather than in an array.
			SocialPlatform.SPError error = SocialPlatform.SPError.Unknown;
			if(result.GetCode() == 4097){
				error = SocialPlatform.SPError.NetworkError;
			}
			EventDispatch.GenerateEvent("RankupMessageFailed", error);
		}
		
	}

	#endregion
	#region HSPCore.HSPSuspendCB
	/// <summary>
	/// サスペンドの結果を受信したらコールバックされます
	/// </summary>
	/// <param name="result">サスペンドの結果</param>
	public void OnSuspend(HSPResult result)
	{
		// The suspend result is only logged, and no event is raised.
		Debug.Log ("[Callback] OnSuspend : "+result);
	}
	#endregion
	#region HSPPayment.HSPPurchaseCB
	/// <summary>
	/// アイテム課金メソッドの結果を受信したらコールバックされます
	/// </summary>
	/// <param name="result">アイテム課金メソッドの結果</param>
	public void OnPurchase(HSPResult result)
	{
		int resultCode = result.GetCode();
		// Success is judged by a result code of 0 rather than by IsSuccess().
		if (resultCode == 0)
		{
			Debug.Log("[Callback] OnPurchase Success: "+result);
			EventDispatch.GenerateEvent("PaymentSuccess");
		}
		else
		{
			Debug.Log("[Callback] OnPurchase Error["+resultCode+"]: "+result);
			
			PaymentErrorCode paymentError = PaymentErrorCode.ErrorUnknown;
			// Code 524296 maps to ErrorPaymentCancelled, and every other nonzero code maps to
			// ErrorUnknown.
			if (resultCode == 524296)
			{
				paymentError = PaymentErrorCode.ErrorPaymentCancelled;
			}
			
			// The first slot of the argument array is left null, and the payment error goes in the
			// second.
			object[] args = new object[] { null, paymentError };
			EventDispatch.GenerateEvent("PaymentFailed", args);
		}
	}
	#endregion
	#region HSPItemDelivery.HSPRequestItemDeliveryCB
	/// <summary>
	/// 未消化のアイテム情報を受信したらコールバックされます
	/// </summary>
	/// <param name="result">未消化のアイテム情報取得処理の結果</param>
	/// <param name="transactionId">取引ID</param>
	/// <param name="itemInfoList">アイテム情報のリスト</param>
	/// <param name="receipt">レシート</param>
	public void OnRequestItemDelivery(HSPResult result, long transactionId, List<HSPItemDelivery.HSPItemInfo> itemInfoList, string receipt)
	{
		Debug.Log("[Callback] OnRequestItemDelivery ["+result.GetCode()+"]: "+result);
		// Undelivered items are only logged by index, item ID, sequence and quantity. Nothing is
		// granted and no event is raised here, and a failed result is logged only once, above.
		if(result.IsSuccess() == true)
		{
			Debug.Log ("[Callback] OnRequestItemDelivery:ItemNum="+itemInfoList.Count);
			if(itemInfoList.Count > 0)
			{
				for(int i=0; i<itemInfoList.Count; i++)
				{
					HSPItemDelivery.HSPItemInfo info = itemInfoList[i];
					Debug.Log("[Callback] OnRequestItemDelivery Item["+i+"]:ItemId="+info.GetItemId()+" Seq="+info.GetItemSequence()+" Quantity="+info.GetQuantity());
				}
			}
		}
	}
	#endregion
	#region HSPRanking.HSPLoadRankingCB
	/// <summary>
	/// ランキングの取得を受信したらコールバックされます
	/// </summary>
	/// <param name="ranking">ランキング</param>
	/// <param name="result">ランキングの取得結果</param>
	public void OnRankingLoad(HSPRanking ranking, HSPResult result)
	{
		Debug.Log("[Callback] OnRankingLoad "+(result.IsSuccess()? "success":"faild") +": "+result);
		// Scores are queried for friends only over the total period, using the index and count
		// saved by QueryRankingImpl. The reply arrives in OnScoresReceive.
		if (result.IsSuccess()) {
			ranking.QueryScoresByScope(
				HSPRanking.RANK_SCOPE_ONLY_FRIENDS,
				HSPRanking.RANK_PERIOD_T_TOTAL
				, m_rankingIndex, m_rankingCount,this);
		}else{
			EventDispatch.GenerateEvent("QueryRankingFaild");
		}
	}
	#endregion
	#region HSPRanking.HSPQueryScoresByScopeCB
	/// <summary>
	/// スコアリストを受信したらコールバックされます
	/// </summary>
	/// <param name="myScore">自分のスコア</param>
	/// <param name="scores">現在の順位、または前回の順位からみた順位変動の値を指定のrangeで取り出したEsScoreリスト</param>
	/// <param name="result">処理結果</param>
	public void OnScoresReceive(HSPScore myScore, List<HSPScore>scores, HSPResult result)
	{
		Debug.Log("[Callback] OnScoresReceive "+(result.IsSuccess()? "success":"faild") +": "+result+ " count=" + scores.Count);

		if (result.IsSuccess()) {
			// ランキングリストの作成
			var retScores = new List<SocialPlatform.Ranking>(scores.Count);
			// Each SDK score becomes a Ranking with its score, grade, grade change and member
			// number, keeping the SDK's order.
			for (int i = 0; i < scores.Count; ++i) {
				var score = scores[i];
				var ranking = new SocialPlatform.Ranking();
				ranking.m_score = (int)score.GetScore();
				ranking.m_grade = score.GetGrade();
				ranking.m_changeGrade = score.GetChangeGrade();
				ranking.m_memberNo = score.GetMemberNo();
				retScores.Add(ranking);
			}

			// Without full data, or with no scores, the list is sent at once. Otherwise it is
			// parked in m_rankingList and profiles are requested for the member numbers in the
			// same order, so that OnProfilesLoad can pair them by index.
			if ( !m_isRankingFullData || retScores.Count <= 0) {
				EventDispatch.GenerateEvent("QueryRankingSuccess", retScores);
			}else{
				m_rankingList = retScores;
				
				List<long> memberNos = new List<long>(retScores.Count);
				for (int i = 0; i < retScores.Count; ++i) {
					memberNos.Add(retScores[i].m_memberNo);
				}
				
				HSPProfile.LoadProfiles(memberNos, this);
			}
		}else{
			EventDispatch.GenerateEvent("QueryRankingFaild");
		}
	}
	#endregion
	#region HSPProfile.HSPLoadProfilesCB
	/// <summary>
	/// LINEゲーム情報リストを受信したらコールバックされます
	/// </summary>
	/// <param name="profiles">LINEゲーム情報リスト</param>
	/// <param name="result">LINEゲーム情報リストの取得結果</param>
	public void OnProfilesLoad(List<HSPProfile> profiles, HSPResult result)
	{
		Debug.Log("[Callback] OnProfilesLoad "+(result.IsSuccess()? "success":"faild") +": "+result);
		if (result.IsSuccess()) {

			// Profiles are matched to rankings by position: profiles[i] supplies the thumbnail URL
			// and nickname of m_rankingList[i].
			for (int i = 0; i < m_rankingList.Count; ++i) {
				SocialPlatform.Ranking ranking = m_rankingList[i];
				ranking.m_url = profiles[i].GetProfileImageURL(true);
				ranking.m_name = profiles[i].GetNickname();
				
				Debug.Log ("Ranking["+i+"]:score=" + ranking.m_score + ",grade=" + ranking.m_grade + ",changeGrade=" + ranking.m_changeGrade +
				           ",memberNo=" + ranking.m_memberNo + ",name=" + ranking.m_name + ",url=" + ranking.m_url);
			}
			EventDispatch.GenerateEvent("QueryRankingSuccess", m_rankingList);
			// The parked list is released once it has been sent; on failure it is left in place.
			m_rankingList = null;
		}else{
			EventDispatch.GenerateEvent("QueryRankingFaild");
		}
	}
	#endregion
	
	#region Private_Method
	// フレンド更新完了処理
	/// <summary>
	/// フレンドの情報を更新完了します
	/// </summary>
	private void OnFriendsRefreshComplete()
	{
		// Idle is set first. Then an image-fetch coroutine starts on the owner behaviour for every
		// friend, playing or not, and SPRefreshFriends_Success is raised without waiting for those
		// coroutines.
		m_state = SPSessionState.Idle;

		// プレイヤー画像の再取得
		List<string> profIds = new List<string>();
		foreach (SPProfile friend in m_friends)
		{
			if( friend.m_isPlayingThisGame )
				profIds.Add(friend.m_id);
			m_ownerBehaviour.StartCoroutine(SPProfile.DoFetchPlayerImages(friend));
		}

		EventDispatch.GenerateEvent("SPRefreshFriends_Success", null);
	}
	#endregion
}
