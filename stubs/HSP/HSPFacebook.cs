// Stand-in for the social-platform SDK's HSPFacebook: only its callback types are used.
public class HSPFacebook
{
	/// <summary>
	/// Declares callback interfaces only; nothing in this stub ever calls them.
	/// </summary>
	public interface HSPFacebookLoginCB
	{
		void OnLogin( HSPResult result );
	}

	public interface HSPFacebookLogoutCB
	{
		void OnLogout( HSPResult result );
	}

	public interface HSPFacebookVerifyAuthenticationCB
	{
		void OnAuthenticationVerify( HSPResult result );
	}

	public interface HSPFacebookFeedCB
	{
		void OnFeed( HSPResult result );
	}

	public interface HSPFacebookFeedByUICB
	{
		void OnFeed( HSPResult result );
	}

	public interface HSPFacebookUploadScreenShotCB
	{
		void OnImageUpload( HSPResult result );
	}

	public interface HSPFacebookUploadScreenShotByUICB
	{
		void OnImageUpload( HSPResult result );
	}
}
