using UnityEngine;

/// <summary>
/// The settings of the platform the game runs on, made first by BelletraComponents. Nothing asks it
/// more than to exist: it is made once, and tells which platform it was made on.
/// </summary>
public class BelletraPlatformSettings
{
	private static BelletraPlatformSettings mInstance = null;

	public static void Create()
	{
		if (mInstance == null)
		{
			mInstance = new BelletraPlatformSettings();
			Debug.Log("BelletraPlatformSettings: " + Application.platform);
		}
	}
}
