// Stand-in for the social-platform SDK's HSPTwitter: only its callback types are used.
using System.Collections.Generic;

public class HSPTwitter
{
	public interface HSPTwitterLoginCB
	{
		void OnLogin( HSPResult result );
	}

	public interface HSPTwitterLogoutCB
	{
		void OnLogout( HSPResult result );
	}

	public interface HSPTwitterVerifyAuthenticationCB
	{
		void OnAuthenticationVerify( HSPResult result );
	}

	public interface HSPTwitterFeedCB
	{
		void OnFeed( HSPResult result );
	}

	public interface HSPTwitterFeedScreenShotCB
	{
		void OnFeed( HSPResult result );
	}

	public interface HSPTwitterFeedByUICB
	{
		void OnFeed( HSPResult result );
	}

	public interface HSPTwitterFeedScreenShotByUICB
	{
		void OnFeed( HSPResult result );
	}

	public interface HSPTwitterRequestFriendListCB
	{
		void OnFriendListReceive( List<long> friendIds, HSPResult result );
	}
}
