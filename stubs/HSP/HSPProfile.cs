// Stand-in for the social-platform SDK's HSPProfile: a member's number and nickname. Loading
// profiles answers one for each member number, in their order, named as HSPGuest.txt's friend of
// that number is (else "Member" and the number).
using System.Collections.Generic;

public class HSPProfile
{
	public interface HSPLoadProfilesCB
	{
		void OnProfilesLoad( List<HSPProfile> profiles, HSPResult result );
	}

	private readonly long m_memberNo;
	private readonly string m_nickname;

	internal HSPProfile( long memberNo, string nickname )
	{
		m_memberNo = memberNo;
		m_nickname = nickname;
	}

	public static void LoadProfiles( List<long> memberNos, HSPLoadProfilesCB callback )
	{
		List<HSPLine.HSPLineProfile> friends = HSPCore.Friends();
		List<HSPProfile> profiles = new List<HSPProfile>();
		foreach ( long memberNo in memberNos )
		{
			HSPLine.HSPLineProfile friend = friends.Find( f => f.GetMemberNo() == memberNo );
			profiles.Add( new HSPProfile( memberNo, friend != null ? friend.GetDisplayName() : "Member " + memberNo ) );
		}
		HSPCallbacks.Post( () => callback.OnProfilesLoad( profiles, HSPResult.Success ) );
	}

	public long GetMemberNo()
	{
		return m_memberNo;
	}

	public string GetNickname()
	{
		return m_nickname;
	}

	/// <summary>Members have no picture here.</summary>
	public string GetProfileImageURL( bool thumbnail )
	{
		return "";
	}

	public override string ToString()
	{
		return GetType().Name + "(memberNo " + m_memberNo + ", " + m_nickname + ")";
	}
}
