using System.Collections.Generic;

/// <summary>
/// Stand-in for the runner's power-ups (the runner is not in this repository).
/// The power-ups of the run in play: each type holds a parameter (a count, a time, a rate; infinity
/// for one that never runs out), set when the run gives it and active while it is not zero, and
/// the sources that gave it (the character, an item, the chao).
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

	/// <summary>
	/// What gave a power-up, one bit each; the chao's bits follow their slots (8 << slot).
	/// </summary>
	[System.Flags]
	public enum Source
	{
		None	= 0,
		Chara	= 1 << 0,
		Item	= 1 << 1,
		Chao0	= 1 << 3,
		Chao1	= 1 << 4,
		Chao2	= 1 << 5,
		Chao	= Chao0 | Chao1 | Chao2,
	}

	private static readonly Dictionary<Type, float> s_parameters = new Dictionary<Type, float>();
	private static readonly Dictionary<Type, Source> s_sources = new Dictionary<Type, Source>();
	private static readonly Dictionary<Type, Dictionary<Source, float>> s_sourceParameters = new Dictionary<Type, Dictionary<Source, float>>();

	/// <summary>
	/// What the mileage course multiplies the run's score and rings by (1 for none), and what it
	/// adds to them, from the course's bonus for the run.
	/// </summary>
	public static float BonusCoefScore { get; set; } = 1.0f;
	public static float BonusCoefRing { get; set; } = 1.0f;
	public static float BonusAddScore { get; set; }
	public static float BonusAddRing { get; set; }

	/// <summary>
	/// What a campaign in session multiplies the run's rings by, 1 for none.
	/// </summary>
	public static float CampaignCoefRing { get; set; } = 1.0f;

	/// <summary>
	/// Whether the run has given its power-ups.
	/// </summary>
	public static bool IsReady
	{
		get { return s_parameters.Count > 0; }
	}

	/// <summary>
	/// The time of day (0 to 3) the run's background has reached.
	/// </summary>
	public static int TimeOfDay { get; private set; }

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

	/// <summary>
	/// The part of the type's parameter that the sources given gave (any of the chao for Chao).
	/// </summary>
	public static float GetParameter(Type type, Source source)
	{
		float parameter = 0.0f;
		Dictionary<Source, float> parts;
		if (s_sourceParameters.TryGetValue(type, out parts))
		{
			foreach (KeyValuePair<Source, float> part in parts)
			{
				parameter += ((part.Key & source) != Source.None) ? part.Value : 0.0f;
			}
		}
		return parameter;
	}

	/// <summary>
	/// The parameter as the HUD shows it: the same value.
	/// </summary>
	public static float GetParameterView(Type type)
	{
		return GetParameter(type);
	}

	public static bool IsInfinity(Type type)
	{
		return float.IsPositiveInfinity(GetParameter(type));
	}

	public static void SetParameter(Type type, float parameter)
	{
		s_parameters[type] = parameter;
	}

	/// <summary>
	/// Sets the source's part of the parameter: the parameter is the sum of the sources' parts, and
	/// a source whose part is zero no longer counts among those that gave it.
	/// </summary>
	public static void SetParameter(Type type, float parameter, Source source)
	{
		Dictionary<Source, float> parts;
		if (!s_sourceParameters.TryGetValue(type, out parts))
		{
			parts = new Dictionary<Source, float>();
			s_sourceParameters[type] = parts;
		}
		parts[source] = parameter;
		float sum = 0.0f;
		foreach (float part in parts.Values)
		{
			sum += part;
		}
		s_parameters[type] = sum;
		s_sources[type] = (parameter != 0.0f) ? (GetSource(type) | source) : (GetSource(type) & ~source);
	}

	/// <summary>
	/// Adds to a count, not below zero, and gives the new count.
	/// </summary>
	public static int UpdateCount(Type type, int add)
	{
		int count = System.Math.Max(0, (int)GetParameter(type) + add);
		s_parameters[type] = count;
		return count;
	}

	public static Source GetSource(Type type)
	{
		Source source;
		return s_sources.TryGetValue(type, out source) ? source : Source.None;
	}

	public static bool IsSource(Type type, Source source)
	{
		return (GetSource(type) & source) != Source.None;
	}

	/// <summary>
	/// The background has moved on to the time of day given.
	/// </summary>
	public static void Update(int timeOfDay)
	{
		TimeOfDay = timeOfDay;
	}
}
