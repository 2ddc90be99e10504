using UnityEngine;

/// <summary>
/// The speed of the game's time: the system's scale times the game's own. SystemScale is the
/// system's: the login flow, the error dialog and the quit dialog stop time with it (0) and start
/// it again (1). Scale is the game's: a tutorial popup in a run pauses the game with it.
/// </summary>
public class TimeScaler
{
	private static float s_systemScale = 1.0f;
	private static float s_scale = 1.0f;

	public static float SystemScale
	{
		get { return s_systemScale; }
		set
		{
			s_systemScale = value;
			Time.timeScale = s_systemScale * s_scale;
		}
	}

	public static float Scale
	{
		get { return s_scale; }
		set
		{
			s_scale = value;
			Time.timeScale = s_systemScale * s_scale;
		}
	}

	/// <summary>
	/// The scale of what moves while the game is paused (the game's own Scale at 0) and stops
	/// with the system: the system's scale.
	/// </summary>
	public static float GamePauseScale
	{
		get { return s_systemScale; }
	}
}
