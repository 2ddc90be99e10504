using System.Collections.Generic;

/// <summary>
/// The power-ups of the run in play: each type holds a parameter (a count, a time, a rate), set
/// when the run gives it and active while it is not zero.
/// </summary>
public class PowerUps
{
	public enum Type
	{
		AntiMine,
		AntiSpike,
		BankBonus,
		FallRevive,
		ForwardEnemy,
		ForwardMine,
		ForwardSpikes,
		GoldEnemy,
		HeadStart,
		LastSpurt,
		RingBonus,
		RocketStartEven,
		RocketStartUneven,
		ScoreBonus,
		Slip,
	}

	private static readonly Dictionary<Type, float> s_parameters = new Dictionary<Type, float>();

	public static bool IsActive(Type type)
	{
		return GetParameter(type) != 0.0f;
	}

	/// <summary>
	/// The type's parameter, 0 when the run has not given it.
	/// </summary>
	public static float GetParameter(Type type)
	{
		float parameter;
		return s_parameters.TryGetValue(type, out parameter) ? parameter : 0.0f;
	}

	public static void SetParameter(Type type, float parameter)
	{
		s_parameters[type] = parameter;
	}
}
