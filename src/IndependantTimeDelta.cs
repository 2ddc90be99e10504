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
}
