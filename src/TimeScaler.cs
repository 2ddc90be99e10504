using UnityEngine;

/// <summary>
/// The speed of the game's time. SystemScale is the system's own: the login flow and the error
/// dialog stop time with it (0) and start it again (1).
/// </summary>
public class TimeScaler
{
	private static float s_systemScale = 1.0f;

	public static float SystemScale
	{
		get { return s_systemScale; }
		set
		{
			s_systemScale = value;
			Time.timeScale = s_systemScale;
		}
	}
}
