/*
 * Static facade over one platform instance. Init creates a LINEPlatform into m_inst on its first
 * call and passes the setup values to InitImpl. Every other static call forwards to a protected
 * virtual Impl hook, which in this base class does nothing or returns null or false. Every static
 * method and property except Init, IsInit, GameID and ShortURL reads m_inst, so Init must run
 * first. SPProfile holds one user's data, sends app-link messages and reports their outcome
 * through EventDispatch events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*====================================================================*
プラットフォーム共用インターフェース

各プラットフォームの違いを吸収し、共用化したインターフェースを用意する。
*====================================================================*/


public class SocialPlatform
{
	/// <summary>
	/// Set only by Init and never cleared here, so a second Init call reuses the same instance and
	/// runs InitImpl again.
	/// </summary>
	public static SocialPlatform m_inst = null;

	/// <summary>
	/// Game ID and short URL are static and shared by all instances; this class never assigns them,
	/// so they stay empty unless other code sets them.
	/// </summary>
	protected static string m_gameID   = "";
	protected static string m_shortURL = "";

	protected string m_id;
	protected string m_altId       = "";
	protected string m_guestAltId;
	protected string m_authToken;

	protected bool m_loggedIn = false;
	protected bool m_isGuest  = true;
	protected SPProfile m_myProfile = null;
	public MonoBehaviour m_ownerBehaviour = null;
	public string m_launchZone = null;
	protected int m_gameNo = 0;
	protected bool m_isAccountMapping = false;
	protected bool m_isAccountMappingReset = false;

	protected SPSessionState m_state = SPSessionState.None;
	protected List<SPProfile> m_friends;


	/// <summary>
	/// Starts as a logged-out guest with an empty friend list and a blank profile, so Friends and
	/// MyProfile are non-null once Init has run.
	/// </summary>
	public SocialPlatform()
	{
		m_state = SPSessionState.None;
		m_loggedIn = false;
		m_isGuest = true;
		m_friends = new List<SPProfile>();
		m_myProfile = new SPProfile();
	}


	public enum SPError
	{
		 Unknown = 0
		,NetworkError
		,QueryMidFailed
		,MyProfileFailed
	}


	protected enum SPSessionState
	{
		 None
		,LoggingIn
		,Idle
		,FetchingFriendsFirst
		,FetchingFriendsNext
	}


	/// <summary>
	/// Holds profile data and also acts as the callback object that
	/// HSPLine.SendAppLinkMessageWithMid reports back to through OnMessageSend.
	/// </summary>
	public class SPProfile : HSPLine.HSPSendAppLinkMessageCB
	{
		public string m_id      = null;     // (SPの)プロフィールユーザID
		public string m_altId   = null;     // 自身のゲーム内ID (AdminのUser情報にも使用)
		public string m_displayName = null;
		public string m_thumbnailPictureUrl = null;
		public string m_pictureUrl  = null;

		public Texture2D m_textureThumbnailPicture = null;
		public Texture2D m_texturePicture = null;

		public bool m_isPlayingThisGame   = false;


		public SPProfile()
		{
			m_isPlayingThisGame = false;
		}

		/// <summary>
		/// One static list is shared by all profiles; each send clears it and adds the single
		/// recipient.
		/// </summary>
		private static List<string> m_tmpRcpt = new List<string>();

		public void SendMessage(string text, string subText)
		{
			Debug.Log("[SocialPlatform.SPProfile.SendMessage] >m_id:" + m_id);

			string scheme = "line3rdp.jp.naver.";
			scheme += SocialPlatform.GameID;
			scheme += "://";

			m_tmpRcpt.Clear();
			m_tmpRcpt.Add(m_id);

			// The short URL is appended in parentheses, so "Play now" with a ShortURL of u gives
			// "Play now (u)".
			string linkText = text + " (" + SocialPlatform.ShortURL + ")";

			HSPLine.SendAppLinkMessageWithMid(
				 m_tmpRcpt
				,text
				,null
				,subText
				,linkText
				,null
				,scheme
				,scheme
				,this
			);
		}

		protected virtual void SendMessageImpl(string text, string subText)
		{
		}

		/// <summary>
		/// On success only a success event is raised. On failure, code 4097 maps to NetworkError
		/// and every other code to Unknown; the fail event carries that error, and a game reset is
		/// then requested.
		/// </summary>
		public void OnMessageSend(HSPResult result)
		{
			Debug.Log("[Callback] OnMessageSend : " + result);

			if (result.IsSuccess())
			{
				EventDispatch.GenerateEvent("SPSendMessage_Success", null);
			}
			else
			{
				SPError error = SPError.Unknown;
				if (result.GetCode() == 4097)
				{
					error = SPError.NetworkError;
				}

				object[] objs = {error};
				EventDispatch.GenerateEvent("SPSendMessage_Fail", objs);
				EventDispatch.GenerateEvent("RequestGameReset");
			}
		}

		
		/// <summary>
		/// Must be run as a coroutine. It waits for the thumbnail download to finish, then stores
		/// the result in m_textureThumbnailPicture; m_pictureUrl is not fetched here.
		/// </summary>
		public static IEnumerator DoFetchPlayerImages(SPProfile profile)
		{
			WWW www = new WWW(profile.m_thumbnailPictureUrl);

			yield return www;

			profile.m_textureThumbnailPicture = www.texture;
		}
	}

	public static void Init(MonoBehaviour owner, int gameNo, string gameID, string ver)
	{
		if (m_inst == null) {
			m_inst = new LINEPlatform();
		}

		m_inst.InitImpl(owner, gameNo, gameID, ver);
	}

	protected virtual void InitImpl(MonoBehaviour owner, int gameNo, string gameID, string ver)
	{
	}

	public static void Login()
	{
		m_inst.LoginImpl();
	}

	protected virtual void LoginImpl()
	{
	}


	public static void Final()
	{
		m_inst.FinalImpl();
	}

	protected virtual void FinalImpl()
	{
	}


	public static void Suspend()
	{
		m_inst.SuspendImpl();
	}

	protected virtual void SuspendImpl()
	{
	}


	public static string GetGameServerURL()
	{
		return m_inst.GetGameServerURLImpl();
	}

	protected virtual string GetGameServerURLImpl()
	{
		return null;
	}


	public static void Purchase( string storeProductId )
	{
		m_inst.PurchaseImpl(storeProductId);
	}

	protected virtual void PurchaseImpl( string storeProductId )
	{
	}


	// タイムライン共有処理.
	public enum TimelineType
	{
		 GetItem
		,Clear
		,HighScore
	}
	


	public static void RegisterTimeline(TimelineType type, string param)
	{
		m_inst.RegisterTimelineImpl(type, param);
	}

	protected virtual void RegisterTimelineImpl(TimelineType type, string param)
	{
	}
	
	/// <summary>
	/// Maps each timeline type to a fixed long identifier, for subclasses to use when registering
	/// timeline entries.
	/// </summary>
	protected static readonly Dictionary<TimelineType, long> s_timelineDic = new Dictionary<TimelineType, long>()
	{
		 {TimelineType.GetItem,		7000048}
		,{TimelineType.Clear,		7000050}
		,{TimelineType.HighScore,	7000056}
	};



	// ランキング共有通知メッセージ送信処理.
	public static void RegisterRankupMessage(long memberNo, string myName)
	{
		m_inst.RegisterRankupMessageImpl(memberNo, myName);
	}

	protected virtual void RegisterRankupMessageImpl(long memberNo, string myName)
	{
	}
	
	

	// ランキング情報取得処理.
	protected int m_rankingIndex;
	/// <summary>
	/// Protected storage for the last ranking query; the base class never writes these fields.
	/// </summary>
	protected int m_rankingCount;
	protected bool m_isRankingFullData;
	public static void QueryRanking(int index, int count, bool isFullData)
	{
		m_inst.QueryRankingImpl(index, count, isFullData);
	}

	protected virtual void QueryRankingImpl(int index, int count, bool isFullData)
	{
	}
	
	/// <summary>
	/// Bit flags, so 0x01 | 0x02 gives 3, meaning both factors.
	/// </summary>
	protected const int RANKING_FACTOR_SCORE = 0x01;
	protected const int RANKING_FACTOR_DISTANCE = 0x02;
	
	public class Ranking
	{
		public int m_score;
		public int m_grade;
		public int m_changeGrade;
		public long m_memberNo;
		public string m_url;
		public string m_name;
	}

	protected List<Ranking> m_rankingList;



	public static bool LaunchWebView(string url)
	{
		return m_inst.LaunchWebViewImpl(url);
	}
	
	protected virtual bool LaunchWebViewImpl(string url)
	{
		return false;
	}


	public static bool IsShowWebView()
	{
		return m_inst.IsShowWebViewImpl();
	}
	
	protected virtual bool IsShowWebViewImpl()
	{
		return false;
	}


	/**
	 * お知らせページ表示
	 */
	public static void ShowNotice()
	{
		m_inst.ShowNoticeImpl();
	}
	
	/// <summary>
	/// Looks up a localized link and opens it through the static LaunchWebView, which dispatches
	/// back through m_inst, so a subclass's LaunchWebViewImpl is used; in this base class it
	/// returns false and nothing opens.
	/// </summary>
	protected virtual void ShowNoticeImpl()
	{
		string strLink = LanguageStrings.First.GetString("LINK_NEWS");
		LaunchWebView(strLink);
	}
	/**
	 * ヘルプページ表示
	 */
	public static void ShowHelp()
	{
		m_inst.ShowHelpImpl();
	}
	
	protected virtual void ShowHelpImpl()
	{
		string strLink = LanguageStrings.First.GetString("LINK_TOP");
		LaunchWebView(strLink);
	}

	/**
	 * 資金決済法 表示
	 */
	public static void ShowSikin()
	{
		m_inst.ShowSikinImpl();
	}

	protected virtual void ShowSikinImpl()
	{
		string strLink = LanguageStrings.First.GetString("LINK_LEGAL1");
		LaunchWebView(strLink);
	}



	public static void ShowEbizRule()
	{
		m_inst.ShowEbizRuleImpl();
	}
	
	protected virtual void ShowEbizRuleImpl()
	{
		string strLink = LanguageStrings.First.GetString("LINK_EBIZ_RULES");
		LaunchWebView(strLink);
	}


	public static void LoginUpgradeGuest(bool doReset)
	{
		// Non-guests return here, so LoginUpgradeGuestImpl is only ever reached for guests.
		if (!SocialPlatform.IsGuest)
		{
			// no guest? then no need to upgrade!
			return;
		}

		m_inst.LoginUpgradeGuestImpl(doReset);
	}


	protected virtual void LoginUpgradeGuestImpl(bool doReset)
	{
	}


	public static void RefreshFriends()
	{
		m_inst.RefreshFriendsImpl();
	}

	protected virtual void RefreshFriendsImpl()
	{
	}

	protected virtual void FetchFriendsScoresImpl()
	{
	}

	public static SPProfile FindFriendByID(string id)
	{
		// The player's own profile is checked first, then friends in list order; the first match
		// is returned, or null if there is none.
		if (id == m_inst.m_myProfile.m_id)
		{
			return m_inst.m_myProfile;
		}

		foreach (SPProfile profile in Friends)
		{
			if (profile.m_id == id)
			{
				return profile;
			}
		}

		return null;
	}

	public static string Id
	{
		get
		{
			return m_inst.m_id;
		}
	}

	public static string AltId
	{
		get
		{
			return m_inst.m_altId;
		}
	}

	public static string AuthToken
	{
		get
		{
			return m_inst.m_authToken;
		}
	}

	public static string GuestAltId
	{
		get
		{
			return m_inst.m_guestAltId;
		}
	}

	public static void ClearGuestAltId()
	{
		// Clears to an empty string, not null.
		m_inst.m_guestAltId = "";
	}

	public static List<SPProfile> Friends
	{
		get
		{
			return m_inst.m_friends;
		}
	}

	public static bool IsLoggedIn
	{
		get
		{
			return m_inst.m_loggedIn;
		}
	}

	public static bool IsInit
	{
		get
		{
			return (m_inst != null);
		}
	}

	public static void ClearLogin()
	{
		m_inst.m_loggedIn = false;
	}

	public static void ResetLogin()
	{
		// Clears the local login flag first, then resets the menu server login state.
		ClearLogin();
		MenuServerLogin.Reset();
	}

	public static bool IsAccountMapping
	{
		get
		{
			return m_inst.m_isAccountMapping;
		}
	}


	public static string GetLaunchZone()
	{
		return m_inst.m_launchZone;
	}


	public static bool IsGuest
	{
		get
		{
			return m_inst.m_isGuest;
		}
	}

	public static string GameID
	{
		get
		{
			return m_gameID;
		}
	}

	public static string ShortURL
	{
		get
		{
			return m_shortURL;
		}
	}

	public static SPProfile MyProfile
	{
		get
		{
			return m_inst.m_myProfile;
		}
	}

	private static MonoBehaviour OwnerBehaviour
	{
		get
		{
			return m_inst.m_ownerBehaviour;
		}
	}

	/// <summary>
	/// Unlike most members this is an instance property, so it is reached through m_inst or a
	/// subclass, not statically.
	/// </summary>
	public int GameNo
	{
		get
		{
			return m_gameNo;
		}
		set
		{
			m_gameNo = value;
		}
	}

	/// <summary>
	/// Must be run as a coroutine; it waits one frame, logs, then dispatches the event with the
	/// given parameters.
	/// </summary>
	protected static IEnumerator InitateDelayedEvent(string EventName, object[] Params)
	{
		yield return null;
		float artificialOSDelay = 2;
		Debug.Log("[Social Platform] id : " + SocialPlatform.Id);
		Debug.Log("[Social Platform] Delayed Event : " +  EventName);
		EventDispatch.GenerateEvent(EventName, Params);

	}

	protected IEnumerator DoPurchase( string storeProductId )
	{
		// Goes through m_inst rather than this, so the shared instance's override runs.
		return m_inst.DoPurchaseImpl(storeProductId);
	}

	protected virtual IEnumerator DoPurchaseImpl( string storeProductId )
	{

		yield return null;
	}

	//----------------------------------------------------------------------------------
	// Apollo
	//----------------------------------------------------------------------------------
	private int m_apolloLanguage;                 // 言語
	private int m_apolloPlatform = 2;             // プラットフォーム
	private int m_apolloStore = 2;                // ストア情報
	private int m_apolloPlatform2 = 1;            // プラットフォーム2
	private int m_apolloWorldName;                // ワールド名称
	private int m_apolloDeviceType;               // デバイスタイプ


	/// <summary>
	/// Sets the platform to 2 and maps the current language to a code. Any language outside the
	/// three cases leaves m_apolloLanguage unchanged, which is 0 until something sets it.
	/// </summary>
	public void InitApollo()
	{
		// プラットフォームの取得
		m_apolloPlatform = 2;

		// 言語
		Language.ID lang = Language.GetLanguage();
		switch (lang)
		{
		case Language.ID.English:  m_apolloLanguage =  1 ; break;
		case Language.ID.Japanese: m_apolloLanguage =  0 ; break;
		case Language.ID.Spanish:  m_apolloLanguage =  7 ; break;
		}
	}

	/// <summary>
	/// These getters return the stored values as they stand; platform, store and platform2 start at
	/// 2, 2 and 1.
	/// </summary>
	public static int GetApolloPlatform()
	{
		return m_inst.m_apolloPlatform;
	}

	public static int GetApolloLanguage()
	{
		return m_inst.m_apolloLanguage;
	}

	public static int GetApolloWorldName()
	{
		return m_inst.m_apolloWorldName;
	}

	public static int GetApolloDeviceType()
	{
		return m_inst.m_apolloDeviceType;
	}

	public static int GetApolloStore()
	{
		return m_inst.m_apolloStore;
	}

	public static int GetApolloPlatform2()
	{
		return m_inst.m_apolloPlatform2;
	}

}
