// Stand-in for the social-platform SDK's HSPProfile: a member's number and nickname. The stand-in
// knows no other members, so loading profiles answers none.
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
		HSPCallbacks.Post( () => callback.OnProfilesLoad( new List<HSPProfile>(), HSPResult.Success ) );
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
