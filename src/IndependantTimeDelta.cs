using UnityEngine;

/// <summary>
/// The frame's time that no time scale touches, for what must move while the game's time is
/// slowed or stopped.
/// </summary>
public class IndependantTimeDelta
{
	public static float Delta
	{
		get { return Time.unscaledDeltaTime; }
	}

	/// <summary>
	/// The frame's time for what runs while the game is paused: it runs on through the game's own
	/// pause and stops while the system stops time.
	/// </summary>
	public static float DeltaPauseInGame
	{
		get { return Time.unscaledDeltaTime * TimeScaler.GamePauseScale; }
	}

	/// <summary>
	/// The frame's time for what runs through the game's own pause and stops while the login flow
	/// (or another system dialog) stops time with the system's scale.
	/// </summary>
	public static float DeltaPauseLogin
	{
		get { return Time.unscaledDeltaTime * TimeScaler.SystemScale; }
	}
}
