// Stand-in for the social-platform SDK's messenger part (HSPLine): the member is an authorized
// messenger account when HSPGuest.txt says so (authorized=true) or once mapped
// (HSPCore.RequestMappingToAccount), else a guest; its mid is its member number as text, and its
// friends are those of HSPGuest.txt. Every message answers success, sending nothing (a message to
// friends is written to the log); a timeline post succeeds, posting nothing, for an authorized
// member who allows timeline posts (timeline=true) and is refused otherwise.
using System.Collections.Generic;

public class HSPLine
{
	private const int TimelineRefused = 403;

	/// <summary>A friend's profile, from HSPGuest.txt; a friend has no picture here.</summary>
	public class HSPLineProfile
	{
		private readonly string m_mid;
		private readonly long m_memberNo;
		private readonly string m_displayName;

		internal HSPLineProfile( string mid, long memberNo, string displayName )
		{
			m_mid = mid;
			m_memberNo = memberNo;
			m_displayName = displayName;
		}

		public string GetDisplayName()
		{
			return m_displayName;
		}

		public long GetMemberNo()
		{
			return m_memberNo;
		}

		public string GetMid()
		{
			return m_mid;
		}

		public string GetPhotoUrl( bool thumbnail )
		{
			return "";
		}

		public override string ToString()
		{
			return "HSPLineProfile(" + m_mid + ", memberNo " + m_memberNo + ", " + m_displayName + ")";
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

	/// <summary>Whether the signed-in member is a messenger account: once the guest is mapped.</summary>
	public static bool IsAccountAuthorized()
	{
		return HSPCore.Settings()["authorized"] == "true" || ( HSPCore.GetInstance() != null && HSPCore.GetInstance().IsMapped );
	}

	/// <summary>
	/// The friends from index on, at most count of them, with the number of friends from index on.
	/// </summary>
	public static void QueryLineFriends( int index, int count, HSPQueryLineFriendsCB callback )
	{
		List<HSPLineProfile> friends = HSPCore.Friends();
		int first = System.Math.Min( index, friends.Count );
		List<HSPLineProfile> page = friends.GetRange( first, System.Math.Min( count, friends.Count - first ) );
		HSPCallbacks.Post( () => callback.OnFriendsReceive( page, friends.Count - first, HSPResult.Success ) );
	}

	/// <summary>Each member's mid: its member number as text.</summary>
	public static void QueryMids( List<long> memberNos, HSPQueryMidsCB callback )
	{
		Dictionary<long, string> mids = new Dictionary<long, string>();
		foreach ( long memberNo in memberNos )
		{
			mids[memberNo] = memberNo.ToString();
		}
		HSPCallbacks.Post( () => callback.OnMidsReceive( mids, HSPResult.Success ) );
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

	/// <summary>Writes the message to the log instead of sending it, and answers success.</summary>
	public static void SendAppLinkMessageWithMid( List<string> mids, string title, string subTitle, string text,
		string linkText, string imageUrl, string androidScheme, string iosScheme, HSPSendAppLinkMessageCB callback )
	{
		UnityEngine.Debug.Log( "HSPLine message to " + string.Join( ",", mids ) + ": " + title + " (" + text + ")" );
		HSPCallbacks.Post( () => callback.OnMessageSend( HSPResult.Success ) );
	}
}
