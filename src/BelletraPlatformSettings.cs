using UnityEngine;

/// <summary>
/// The settings of the platform the game runs on, made first by BelletraComponents. Nothing asks it
/// more than to exist: it is made once, and tells which platform it was made on.
/// </summary>
public class BelletraPlatformSettings
{
	private static BelletraPlatformSettings s_instance = null;

	public static void Create()
	{
		if (s_instance == null)
		{
			s_instance = new BelletraPlatformSettings();
			Debug.Log("BelletraPlatformSettings: " + Application.platform);
		}
	}
}
