/*
 * Implements the callback and listener interfaces of the HSP/LINE plug-in. Nearly every handler
 * just writes the HSPResult it receives, plus a few returned values, to the Unity console through
 * Debug.Log. The one chain runs through the following- and blocking-member queries: when they
 * succeed, they pass the received member numbers to HSPProfile.LoadProfiles with a new
 * LoadProfilesCB, and that callback later logs each profile. None of the nested classes has
 * fields, so no state is shared between callbacks and no call order between them is required.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * LINE Creators Platform Plug-in Callbacks
 */
public class LineCallbacks {
	/// <summary>
	/// Final step of the member-query chain, and also usable on its own. It logs the result, then
	/// logs each profile with a zero-based index.
	/// </summary>
	public class LoadProfilesCB: HSPProfile.HSPLoadProfilesCB {
		public void OnProfilesLoad (List<HSPProfile> profiles, HSPResult result) {
			//callback 내의 코드는 해당 함수가 메인 스레드가 아닌 별도의 스레드에서 호출되는 상황을 고려하여 최소한의 코드로 구현합니다.
			//RefreshImageURL(true);으로 요청하지 않는 한 이미지에 대한 HTTP 요청을 자동으로 하지 않습니다. 요청하는 코드는 이미지의 필요성의 유무에 따라 캐시를 설정을 적절하게 변경할 수 있습니다.
			Debug.Log ("[Callback] OnProfilesLoad : " + result);
			// Profiles are enumerated only on success, so on failure the list argument is never
			// read.
			if (result.IsSuccess ()) {
				// A manual counter, because foreach gives no index. With three profiles the lines
				// read "Profile #0", "Profile #1" and "Profile #2".
				int count = 0;
				foreach (HSPProfile profile in profiles) {
					Debug.Log ("Profile #" + count + " : " + profile);
					++count;
				}
			}
		}
	}

	/// <summary>
	/// On success, turns a list of member numbers into a second, asynchronous profile request. Its
	/// outcome arrives later at LoadProfilesCB, not here.
	/// </summary>
	public class QueryFollowingMembersCB: HSPSocial.HSPQueryFollowingMembersCB {
		public void OnMembersReceive (List<long> memberNos, HSPResult result) {
			Debug.Log ("[Callback] OnMembersReceive : " + result);
			if (result.IsSuccess ()){
				// A failed query stops the chain after the single OnMembersReceive line, and no
				// profile request is sent.
				HSPProfile.LoadProfiles (memberNos, new LineCallbacks.LoadProfilesCB ());
			}
		}
	}

	/// <summary>
	/// Same shape as QueryFollowingMembersCB, and it logs under the same "OnMembersReceive" tag, so
	/// the console alone does not show which of the two queries a line came from.
	/// </summary>
	public class QueryBlockingMembersCB: HSPSocial.HSPQueryBlockingMembersCB {
		public void OnMembersReceive (List<long> memberNos, HSPResult result) {
			Debug.Log ("[Callback] OnMembersReceive : " + result);
			if (result.IsSuccess ()){
				HSPProfile.LoadProfiles (memberNos, new LineCallbacks.LoadProfilesCB ());
			}
		}
	}
	
	/// <summary>
	/// Logs only the result of reporting a ranking score.
	/// </summary>
	public class ReportRankingCB: HSPRanking.HSPReportRankingCB {
		public void OnRankingReport (HSPResult result) {
			Debug.Log ("[Callback] OnRankingReport : " + result);
		}
	}

	public class LoadRankingsCB: HSPRanking.HSPLoadRankingsCB {
		/// <summary>
		/// repFactor is logged, but repPeriod is received and never read.
		/// </summary>
		public void OnRankingsLoad (List<HSPRanking> rankings, int repFactor, HSPRanking.HSPRankingPeriod repPeriod, HSPResult result) {
			Debug.Log ("[Callback] OnRankingsLoad : " + result);
			// Rankings are listed only on success; on failure only the result line is written.
			if (result.IsSuccess ()){
				Debug.Log ("Representive Ranking : " + repFactor);
				int count = 0;
				foreach (HSPRanking ranking in rankings){
					Debug.Log ("Ranking #" + count + " : " + ranking);
					++count;
				}
			}
		}
	}

	/// <summary>
	/// Logs only the outcome of sending the app-link message.
	/// </summary>
	public class SendAppLinkMessageCB: HSPLine.HSPSendAppLinkMessageCB {
		public void OnMessageSend (HSPResult result) {
			Debug.Log ("[Callback] OnMessageSend : " + result);
		}
	}
	
	/**
	  * LINE 팝업 이벤트에 대한 콜백입니다.
	  */
	public class UiEventListener: HSPUiLauncher.HSPUiEventListener {
		/// <summary>
		/// Each of the three popup events writes one fixed line and keeps nothing.
		/// </summary>
		public void OnShow () {
			Debug.Log ("[Callback] OnShow");
		}

		public void OnClose () {
			Debug.Log ("[Callback] OnClose");
		}
		
		public void OnHide () {
			Debug.Log ("[Callback] OnHide");
		}
	}

	/**
	  * LINE GAME SERVER로 부터 GAME MAIL을 한 페이지 로딩하면(LoadGameMailsForPage) 불리는 콜백입니다.
	  * 자세한 내용은 관련 문서를 확인하세요.  
	  */
	public class LoadGameMailsForPageCB: HSPGameMail.HSPLoadGameMailsForPageCB {
		/// <summary>
		/// Only the result is logged; the page of mails and totalCount are ignored.
		/// </summary>
		public void OnGameMailsLoad (List<HSPGameMail> mails, int totalCount, HSPResult result) {
			Debug.Log ("[Callback] OnGameMailsLoad : " + result);
		}
	}

	/**
	  * LINE GAME SERVER로 부터 COIN 관련 작업(RecordCoinPurchase, CancelCoinPurchase, ComposeCoin)
	  * 에 대한 리턴을 받습니다. 아이템 구매, 구매요청 취소, 코인 적립에 대한 정보가 리턴됩니다.
	  */
	public class CoinActionCB: HSPCoin.HSPCoinActionCB {
		/// <summary>
		/// The same callback type serves record, cancel and compose coin actions, and the returned
		/// totalCoinBalance is not logged, so log lines do not distinguish which action finished.
		/// </summary>
		public void OnCoinAction (long totalCoinBalance, HSPResult result) {
			Debug.Log ("[Callback] OnCoinAction : " + result);
		}
	}

	/**
	  * LINE GAME SERVER로 부터 코인이체 
	  * (결제수단 소스가 GOOGLE PLAY, PAYPAL, APPSTORE, RADMOR일 때 유료 코인이 상점 코인으로 변함)
	  * 처리에 대한 처리 결과를 전달받습니다. 
	  */
	public class MigrateCoinCB: HSPCoin.HSPMigrateCoinCB {
		public void OnCoinMigration (long freeCoinBalance, long paidCoinBalance, long totalCoinBalance, HSPResult result) {
			// Writes the result and all three balances as one line so they stay together in the
			// log.
			Debug.Log ("[Callback] OnCoinMigration : " + result + ", freeCoinBalance : " + freeCoinBalance + ", paidCoinBalance : " + paidCoinBalance + ", totalCoinBalance : " + totalCoinBalance);
		}
	}

	/**
	  * LINE GAME SERVER로 부터 코인 잔액에 대 처리 결과를 전달받습니다. 
	  */
	public class QueryCoinBalanceCB: HSPCoin.HSPQueryCoinBalanceCB {
		public void OnQueryCoinBalance (long freeCoinBalance, 
		                                long paidCoinBalance, 
		                                long totalCoinBalance, HSPResult result) {
			// Same single-line format as the migration callback, with its own tag.
			Debug.Log ("[Callback] OnQueryCoinBalance : " + result + ", freeCoinBalance : " + freeCoinBalance + ", paidCoinBalance : " + paidCoinBalance + ", totalCoinBalance : " + totalCoinBalance);
		}
	}

	/**
	  * LINE GAME SERVER로 부터 코인 내역에 대해 처리 결과를 전달받습니다. 
	  */
	public class QueryCoinHistoryCB: HSPCoin.HSPQueryCoinHistoryCB {
		public void OnQueryCoinHistory (List<HSPCoinHistory> coinHistoryList, long freeCoinBalance, 
		                                long paidCoinBalance, long totalCoinBalance, HSPResult result) {
			Debug.Log ("[Callback] OnQueryCoinHistory : " + result + ", freeCoinBalance : " + freeCoinBalance + ", paidCoinBalance : " + paidCoinBalance + ", totalCoinBalance : " + totalCoinBalance);
			// The loop runs over every history entry without looking at the result, writing one
			// line per entry through its ToString.
			for(int i =0;i< coinHistoryList.Count; ++i) {
				Debug.Log("CoinHistory : " + coinHistoryList[i].ToString());
			}
		}
	}

	public class QueryMidsCB: HSPLine.HSPQueryMidsCB {
		public void OnMidsReceive (Dictionary<long, string> midDictionary, HSPResult result) {
			// Only the size of the dictionary is logged, not its keys or values.
			Debug.Log ("[Callback] OnMidsReceive : " + result + ", count : " + midDictionary.Count);
		}
	}

	/**
	  * LINE GAME SERVER로 부터 RequestMissionSticker 처리 결과를 전달받습니다. 
	  */
	public class RequestMissionStickerCB: HSPLine.HSPRequestMissionStickerCB {
		/// <summary>
		/// Logs only the outcome of the mission sticker request.
		/// </summary>
		public void OnMissionStickerRequest (HSPResult result) {
			Debug.Log ("[Callback] OnMissionStickerRequest : " + result);
		}
	}

	/// <summary>
	/// Result-only callback for the logout request. The before/after logout listener events are
	/// logged separately by MyGenericListener.
	/// </summary>
	public class LogoutCB: HSPCore.HSPLogoutCB {
		public void OnLogout (HSPResult result) {
			Debug.Log ("[Callback] OnLogout : " + result);
		}
	}

	/// <summary>
	/// Result-only callback for the account reset request.
	/// </summary>
	public class ResetAccountCB: HSPCore.HSPResetAccountCB {
		public void OnAccountReset (HSPResult result) {
			Debug.Log ("[Callback] OnAccountReset : " + result);
		}
	}
	
	/// <summary>
	/// Logs only that loading service properties finished and how.
	/// </summary>
	public class LoadServicePropertiesCB: HSPServiceProperties.HSPLoadServicePropertiesCB {
		public void OnServicePropertiesLoad (HSPResult result) {
			Debug.Log ("[Callback] OnServicePropertiesLoad : " + result);
		}
	}

	public class RequestServerUTCCB: HSPCore.HSPRequestServerUTCCB {
		/// <summary>
		/// serverTime is written using DateTime's default string conversion, so its format follows
		/// the current culture.
		/// </summary>
		public void OnServerUTCReceive (System.DateTime serverTime, HSPResult result) {
			Debug.Log ("[Callback] OnServerUTCReceive : " + result + ", serverTime : " + serverTime);
		}
	}

	/**
	  * LINE GAME SERVER로 부터 업적을 가져오면 불리는 콜백입니다.
	  * 자세한 내용은 관련 문서를 확인하세요.  
	  */
	public class LoadAchievementsCB: HSPAchievement.HSPLoadAchievementsCB {
		public void OnAchievementsLoad (List<HSPAchievement> achievements, int totalScore, 
		                                int totalCount, int totalAchievedScore, int totalAchievedCount, HSPResult result) {
			Debug.Log ("[Callback] OnAchievementsLoad : " + result);
			// The guard is on the list being non-null, not on result.IsSuccess, so whether items
			// are logged depends only on what list the caller passes. The four total counts and
			// scores are not logged.
			if (achievements != null) {
				foreach(HSPAchievement a in achievements) {
					Debug.Log("[Achievement] ToString : " + a.ToString());
					Debug.Log("[Achievement] GetAchievementID : " + a.GetAchievementID());
					Debug.Log("[Achievement] GetTitle : " + a.GetTitle());
					Debug.Log("[Achievement] GetDetail : " + a.GetDetail());
					Debug.Log("[Achievement] GetScore : " + a.GetScore().ToString());
					// Both icon URLs are passed through ToString before being concatenated.
					Debug.Log("[Achievement] GetAchievedIconURL : " + a.GetAchievedIconURL().ToString());
					Debug.Log("[Achievement] GetUnachievedIconURL : " + a.GetUnachievedIconURL().ToString());
					Debug.Log("[Achievement] IsAchievedd : " + a.IsAchieved());
				}
			}
		}
	}
	/**
	  * LINE GAME SERVER로 부터 게임 정보를 가져오면 불리는 콜백입니다.
	  * 자세한 내용은 관련 문서를 확인하세요.  
	  */
	public class LoadGameCB: HSPGame.HSPLoadGamesCB {
		public void OnGamesLoad (List<HSPGame> games, HSPResult result) {
			Debug.Log ("[Callback] OnGamesLoad : " + result);
			// Same null-list guard as the achievements callback; each game writes ten lines, one
			// per getter.
			if (games != null) {
				foreach(HSPGame g in games) {
					Debug.Log("[Game] ToString : " + g.ToString());
					Debug.Log("[Game] GetGameNo : " + g.GetGameNo());
					Debug.Log("[Game] GetGameID : " + g.GetGameID());
					Debug.Log("[Game] GetGameName : " + g.GetGameName());
					Debug.Log("[Game] GetGameIconURL : " + g.GetGameIconURL());
					Debug.Log("[Game] GetStatusCode : " + g.GetStatusCode());
					Debug.Log("[Game] GetAdminMemberNo : " + g.GetAdminMemberNo());
					Debug.Log("[Game] GetRedirectionURL : " + g.GetRedirectionURL());
					Debug.Log("[Game] GetBundleID : " + g.GetBundleID());
					Debug.Log("[Game] GetCustomURL : " + g.GetCustomURL());
				}
			}
		}
	}

	public class LoadMyProfileCB: HSPMyProfile.HSPLoadMyProfileCB {
		public void OnMyProfileLoad (HSPMyProfile myProfile, HSPResult result) {
			Debug.Log ("[Callback] OnMyProfileLoad : " + result);
			// Guards on the profile object rather than on the result; when it is null, only the
			// result line appears.
			if (myProfile != null) {
				Debug.Log ("[MyProfile] ToString : " + myProfile.ToString());
				Debug.Log ("[MyProfile] GetMemberNo : " + myProfile.GetMemberNo());
				Debug.Log ("[MyProfile] GetNickname : " + myProfile.GetNickname());
				Debug.Log ("[MyProfile] IsValid : " + myProfile.IsValid());
				Debug.Log ("[MyProfile] IsOnlineExposed : " + myProfile.IsOnlineExposed());
				Debug.Log ("[MyProfile] GetRecentPlayedGameNo : " + myProfile.GetRecentPlayedGameNo());
				Debug.Log ("[MyProfile] GetProfileImageURL : " + myProfile.GetProfileImageURL(true));
			}
		}
	}

	/// <summary>
	/// Logs only the outcome of sending a packet.
	/// </summary>
	public class SendPacketCB: HSPMessage.HSPSendPacketCB {
		public void OnPacketSend (HSPResult result) {
			Debug.Log ("[Callback] OnPacketSend : " + result);
		}
	}

	/// <summary>
	/// The Facebook callbacks below reuse the tags OnLogin, OnLogout, OnFeed and
	/// OnAuthenticationVerify, as the Twitter ones do, so each log line's tag does not identify the
	/// service.
	/// </summary>
	public class FacebookLoginCB: HSPFacebook.HSPFacebookLoginCB {
		public void OnLogin (HSPResult result) {
			Debug.Log ("[Callback] OnLogin : " + result);
		}
	}

	public class FacebookLogoutCB: HSPFacebook.HSPFacebookLogoutCB {
		public void OnLogout (HSPResult result) {
			Debug.Log ("[Callback] OnLogout : " + result);
		}
	}

	public class FacebookVerifyAuthenticationCB: HSPFacebook.HSPFacebookVerifyAuthenticationCB {
		public void OnAuthenticationVerify (HSPResult result) {
			Debug.Log ("[Callback] OnAuthenticationVerify : " + result);
		}
	}

	public class FacebookFeedCB: HSPFacebook.HSPFacebookFeedCB {
		public void OnFeed (HSPResult result) {
			Debug.Log ("[Callback] OnFeed : " + result);
		}
	}

	public class FacebookFeedByUICB: HSPFacebook.HSPFacebookFeedByUICB {
		public void OnFeed (HSPResult result) {
			Debug.Log ("[Callback] OnFeed : " + result);
		}
	}

	/// <summary>
	/// Both the direct and the UI-driven screenshot uploads log under "OnImageUpload".
	/// </summary>
	public class FacebookUploadScreenShotCB: HSPFacebook.HSPFacebookUploadScreenShotCB {
		public void OnImageUpload (HSPResult result) {
			Debug.Log ("[Callback] OnImageUpload : " + result);
		}
	}

	public class FacebookUploadScreenShotByUICB: HSPFacebook.HSPFacebookUploadScreenShotByUICB {
		public void OnImageUpload (HSPResult result) {
			Debug.Log ("[Callback] OnImageUpload : " + result);
		}
	}

	/// <summary>
	/// Twitter counterparts of the Facebook callbacks, each logging only its result.
	/// </summary>
	public class TwitterLoginCB: HSPTwitter.HSPTwitterLoginCB {
		public void OnLogin (HSPResult result) {
			Debug.Log ("[Callback] OnLogin : " + result);
		}
	}

	public class TwitterLogoutCB: HSPTwitter.HSPTwitterLogoutCB {
		public void OnLogout (HSPResult result) {
			Debug.Log ("[Callback] OnLogout : " + result);
		}
	}

	public class TwitterVerifyAuthenticationCB: HSPTwitter.HSPTwitterVerifyAuthenticationCB {
		public void OnAuthenticationVerify (HSPResult result) {
			Debug.Log ("[Callback] OnAuthenticationVerify : " + result);
		}
	}

	public class TwitterFeedCB: HSPTwitter.HSPTwitterFeedCB {
		public void OnFeed (HSPResult result) {
			Debug.Log ("[Callback] OnFeed : " + result);
		}
	}

	/// <summary>
	/// Four Twitter feed variants, plain, screenshot and their UI-driven forms, all log under
	/// "OnFeed".
	/// </summary>
	public class TwitterFeedScreenShotCB: HSPTwitter.HSPTwitterFeedScreenShotCB {
		public void OnFeed (HSPResult result) {
			Debug.Log ("[Callback] OnFeed : " + result);
		}
	}

	public class TwitterFeedByUICB: HSPTwitter.HSPTwitterFeedByUICB {
		public void OnFeed (HSPResult result) {
			Debug.Log ("[Callback] OnFeed : " + result);
		}
	}

	public class TwitterFeedScreenShotByUICB: HSPTwitter.HSPTwitterFeedScreenShotByUICB {
		public void OnFeed (HSPResult result) {
			Debug.Log ("[Callback] OnFeed : " + result);
		}
	}

	public class TwitterRequestFriendListCB: HSPTwitter.HSPTwitterRequestFriendListCB {
		/// <summary>
		/// Every friend ID is logged whatever the result, one line each.
		/// </summary>
		public void OnFriendListReceive (List<long> friendIds, HSPResult result) {
			Debug.Log ("[Callback] OnFriendListReceive : " + result);
			foreach(long friendId in friendIds) {
				Debug.Log ("[Callback] friendId : " + friendId);
			}
		}
	}

	/// <summary>
	/// Logs only the outcome of registering the timeline activity.
	/// </summary>
	public class RegisterLineTimelineActivityCB: HSPLine.HSPRegisterLineTimelineActivityCB {
		public void OnLineTimelineActivityRegistered (HSPResult result) {
			Debug.Log ("[Callback] OnLineTimelineActivityRegistered : " + result);
		}
	}

	/// <summary>
	/// Only the all-properties change writes a log line. Every per-field change handler below has
	/// an empty body, so those events are received and dropped.
	/// </summary>
	public class MyProfileListener: HSPMyProfile.HSPChangeMyProfileListener {
		public void OnMyProfileAllPropertiesChange () {
			Debug.Log ("[Callback] OnMyProfileAllPropertiesChange! ");
		}
		
		/// <summary>
		/// Intentionally empty, as are the remaining handlers. Adding logic here makes that field's
		/// change observable on its own.
		/// </summary>
		public void OnMyProfileNicknameChange (string nickname) {
		}
		
		public void OnMyProfileTodayWordsChange (string todayWords) {
		}
		
		public void OnMyProfileImageChange () {
		}
		
		public void OnMyProfilePhoneNoChange (string phoneNo) {
		}
		
		public void OnMyProfileBirthDateChange (int age) {
		}
		
		public void OnMyProfileGenderChange (HSPDetailedProfile.HSPGender gender) {
		}
		
		public void OnMyProfileIdpIDChange () {
		}
		
		public void OnMyProfileGameUserDataChange (string gameUserData) {
		}
		
		public void OnMyProfileExposeOnlineChange (bool expose) {
		}
		
		public void OnMyProfileExposeAgeChange (bool expose) {
		}
		
		public void OnMyProfileExposeGenderChange (bool expose) {
		}
		
		public void OnMyProfileExposeIdpIDChange () {
		}
		
		public void OnMyProfileUseAddressBookChange (bool use) {
		}
	}

	/// <summary>
	/// Implements three core listener interfaces in one class, so a single instance can serve as
	/// the after-logout, after-reset and before-logout listener.
	/// </summary>
	public class MyGenericListener: HSPCore.HSPAfterLogoutListener, 
		HSPCore.HSPAfterResetAccountListener, HSPCore.HSPBeforeLogoutListener {
		public void OnAfterLogout() {
			// Each handler writes a fixed string whose trailing characters differ per event,
			// making the three easy to tell apart in the console.
			Debug.Log ("[Listener] OnAfterLogout [][][]]][]][][][][][][][][][][ ");
		}
		public void OnAfterResetAccount() {
			Debug.Log ("[Listener] OnAfterResetAccount ()()^^()^)(^)())()))) ");
		}
		/// <summary>
		/// Handles the before-logout event; like the other two, it only logs.
		/// </summary>
		public void OnBeforeLogout() {
			Debug.Log ("[Listener] OnBeforeLogout !!!!!!!++++++++++++++++++++!!!!!! ");
		}
	}
}
