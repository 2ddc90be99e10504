// Stand-in for the social-platform SDK's HSPMyProfile: the signed-in member's own profile, which is
// the guest of HSPGuest.txt. It never changes, so the change listeners are never called.
public class HSPMyProfile : HSPProfile
{
	public interface HSPLoadMyProfileCB
	{
		void OnMyProfileLoad( HSPMyProfile myProfile, HSPResult result );
	}

	public interface HSPChangeMyProfileListener
	{
		void OnMyProfileAllPropertiesChange();
		void OnMyProfileNicknameChange( string nickname );
		void OnMyProfileTodayWordsChange( string todayWords );
		void OnMyProfileImageChange();
		void OnMyProfilePhoneNoChange( string phoneNo );
		void OnMyProfileBirthDateChange( int age );
		void OnMyProfileGenderChange( HSPDetailedProfile.HSPGender gender );
		void OnMyProfileIdpIDChange();
		void OnMyProfileGameUserDataChange( string gameUserData );
		void OnMyProfileExposeOnlineChange( bool expose );
		void OnMyProfileExposeAgeChange( bool expose );
		void OnMyProfileExposeGenderChange( bool expose );
		void OnMyProfileExposeIdpIDChange();
		void OnMyProfileUseAddressBookChange( bool use );
	}

	internal HSPMyProfile( long memberNo, string nickname ) : base( memberNo, nickname )
	{
	}

	public static void AddMyProfileChangeListener( HSPChangeMyProfileListener listener )
	{
	}

	public static void LoadMyProfile( HSPLoadMyProfileCB callback )
	{
		HSPCallbacks.Post( () => callback.OnMyProfileLoad( HSPCore.Guest(), HSPResult.Success ) );
	}

	public bool IsValid()
	{
		return true;
	}

	public bool IsOnlineExposed()
	{
		return false;
	}

	/// <summary>The game the SDK was made for.</summary>
	public int GetRecentPlayedGameNo()
	{
		return HSPCore.GetInstance() != null ? HSPCore.GetInstance().GameNo : 0;
	}
}
