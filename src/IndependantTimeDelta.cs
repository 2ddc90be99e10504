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
}
