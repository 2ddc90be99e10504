// Stand-in for the social-platform SDK's HSPDetailedProfile: only its gender type is used.
public class HSPDetailedProfile
{
	public enum HSPGender
	{
		Unknown,
	}
}
