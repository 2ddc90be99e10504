// Stand-in for the social-platform SDK's messenger part (HSPLine): the member is an authorized
// messenger account when HSPGuest.txt says so (authorized=true), else a guest; it has no friends.
// Every query answers no entries and every message answers success, sending nothing; a timeline
// post succeeds, posting nothing, for an authorized member who allows timeline posts (timeline=true)
// and is refused otherwise.
using System.Collections.Generic;

public class HSPLine
{
	private const int TimelineRefused = 403;

	/// <summary>A friend's profile; the stand-in has no friends, so none is ever made.</summary>
	public class HSPLineProfile
	{
		private HSPLineProfile()
		{
		}

		public string GetDisplayName()
		{
			return "";
		}

		public long GetMemberNo()
		{
			return 0;
		}

		public string GetMid()
		{
			return "";
		}

		public string GetPhotoUrl( bool thumbnail )
		{
			return "";
		}
	}

	public interface HSPQueryLineFriendsCB
	{
		void OnFriendsReceive( List<HSPLineProfile> lineFriends, int totalLineFriendCount, HSPResult result );
	}

	public interface HSPQueryMidsCB
	{
		void OnMidsReceive( Dictionary<long, string> midDictionary, HSPResult result );
	}

	public interface HSPRegisterLineTimelineActivityCB
	{
		void OnLineTimelineActivityRegistered( HSPResult result );
	}

	public interface HSPRequestMissionStickerCB
	{
		void OnMissionStickerRequest( HSPResult result );
	}

	public interface HSPSendAppLinkMessageCB
	{
		void OnMessageSend( HSPResult result );
	}

	public static bool IsAccountAuthorized()
	{
		return HSPCore.Settings()["authorized"] == "true";
	}

	public static void QueryLineFriends( int index, int count, HSPQueryLineFriendsCB callback )
	{
		HSPCallbacks.Post( () => callback.OnFriendsReceive( new List<HSPLineProfile>(), 0, HSPResult.Success ) );
	}

	public static void QueryMids( List<long> memberNos, HSPQueryMidsCB callback )
	{
		HSPCallbacks.Post( () => callback.OnMidsReceive( new Dictionary<long, string>(), HSPResult.Success ) );
	}

	public static void RegisterLineTimelineActivity( long actionId, List<long> memberNos, Dictionary<string, string> extension,
		string title, string text1, string text2, string text3, string text4, string linkUrl, string linkText,
		string imageUrl, int imageWidth, int imageHeight, HSPRegisterLineTimelineActivityCB callback )
	{
		HSPResult result = HSPResult.Success;
		if ( !IsAccountAuthorized() )
		{
			result = new HSPResult( TimelineRefused, "HSPLine", "a guest has no timeline" );
		}
		else if ( HSPCore.Settings()["timeline"] != "true" )
		{
			result = new HSPResult( TimelineRefused, "HSPLine", "the member allows no timeline posts" );
		}
		HSPCallbacks.Post( () => callback.OnLineTimelineActivityRegistered( result ) );
	}

	public static void SendAppLinkMessageWithMemberNo( List<long> memberNos, string title, string subTitle, string text,
		string linkText, string imageUrl, string androidScheme, string iosScheme, HSPSendAppLinkMessageCB callback )
	{
		HSPCallbacks.Post( () => callback.OnMessageSend( HSPResult.Success ) );
	}

	public static void SendAppLinkMessageWithMid( List<string> mids, string title, string subTitle, string text,
		string linkText, string imageUrl, string androidScheme, string iosScheme, HSPSendAppLinkMessageCB callback )
	{
		HSPCallbacks.Post( () => callback.OnMessageSend( HSPResult.Success ) );
	}
}
