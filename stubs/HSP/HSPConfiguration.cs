// Stand-in for the social-platform SDK's HSPConfiguration: the stand-in is never the real
// (production) launching zone.
public class HSPConfiguration
{
	private static readonly HSPConfiguration s_instance = new HSPConfiguration();

	public static HSPConfiguration GetInstance()
	{
		return s_instance;
	}

	public bool IsRealLaunchingZone()
	{
		return false;
	}
}
