using System;

/// <summary>
/// The time that the game's dates are reckoned against.
/// </summary>
public class DCTime
{
	public static DateTime GetCurrentTime()
	{
		return DateTime.Now;
	}
}
