// Stand-in for the social-platform SDK's HSPSocial: only its callback types are used.
using System.Collections.Generic;

public class HSPSocial
{
	public interface HSPQueryFollowingMembersCB
	{
		void OnMembersReceive( List<long> memberNos, HSPResult result );
	}

	public interface HSPQueryBlockingMembersCB
	{
		void OnMembersReceive( List<long> memberNos, HSPResult result );
	}
}
