/// <summary>
/// The player's rings and red star rings as the server last gave them, split into those got free
/// and those bought (or, while FakeEnable is on, the totals a screen has already taken a cost off
/// before the server answers); and the run's rings: those held, those banked of each kind, the
/// pearls, and from them the final rings with the bonuses, the mileage course and the energy boost.
/// </summary>
public class RingStorage
{
	/// <summary>
	/// The kinds of rings a run banks, as the breakdown holds them.
	/// </summary>
	public enum Type
	{
		Field,			// got on the course
		CharaBonus,		// banked by the character's abilities
		ChaoBonus,		// banked by the chao's abilities
		Count
	}

	/// <summary>
	/// The breakdown's kinds under the first results panels' names: the same slots as Type.
	/// </summary>
	public enum RingBankedType
	{
		FIELD	= Type.Field,
		CHARA	= Type.CharaBonus,
		CHAO	= Type.ChaoBonus,
	}

	/// <summary>
	/// The pearls a run picks up.
	/// </summary>
	public enum Perl
	{
		Gold,
		Silver,
		Copper,
		Count
	}

	private static int[] s_bankedRings = new int[(int)Type.Count];
	private static int[] s_perls = new int[(int)Perl.Count];
	private static bool s_fakeEnable = false;
	private static int s_fakeBankedRings;
	private static int s_fakeStarRings;

	/// <summary>
	/// What the energy spent on the run multiplies the rings by, in thousandths: 1000 is no boost.
	/// </summary>
	public static int EnergyBoost { get; set; } = 1000;

	/// <summary>
	/// The energy boost of the rings as a rate: 1 is no boost.
	/// </summary>
	public static float EnergyBoostRate
	{
		get { return EnergyBoost / 1000.0f; }
	}

	public static int BankedRingsFree
	{
		get { return ServerInterface.PlayerState.m_numRings; }
	}

	public static int BankedRingsBuy
	{
		get { return ServerInterface.PlayerState.m_numBuyRings; }
	}

	/// <summary>
	/// While on, the totals are the screen's own, taken from the player's when it is turned on.
	/// </summary>
	public static bool FakeEnable
	{
		get { return s_fakeEnable; }
		set
		{
			if (value && !s_fakeEnable)
			{
				s_fakeBankedRings = BankedRingsFree + BankedRingsBuy;
				s_fakeStarRings = StarRingsFree + StarRingsBuy;
			}
			s_fakeEnable = value;
		}
	}

	/// <summary>
	/// All the rings the player holds, free and bought.
	/// </summary>
	public static int TotalBankedRings
	{
		get { return s_fakeEnable ? s_fakeBankedRings : BankedRingsFree + BankedRingsBuy; }
		set { s_fakeBankedRings = value; }
	}

	public static int StarRingsFree
	{
		get { return ServerInterface.PlayerState.m_numRedRings; }
	}

	public static int StarRingsBuy
	{
		get { return ServerInterface.PlayerState.m_numBuyRedRings; }
	}

	/// <summary>
	/// All the red star rings the player holds, free and bought.
	/// </summary>
	public static int TotalStarRings
	{
		get { return s_fakeEnable ? s_fakeStarRings : StarRingsFree + StarRingsBuy; }
		set { s_fakeStarRings = value; }
	}

	/// <summary>
	/// The rings the runner holds now, not yet banked; a fall hands them out.
	/// </summary>
	public static int numRings { get; set; }

	/// <summary>
	/// The rings the runner held when it last fell, as the continue screen shows them.
	/// </summary>
	public static int HandedOutRingsPrevView
	{
		get { return numRings; }
	}

	/// <summary>
	/// Banks rings of the kind for the run.
	/// </summary>
	public static void AddBankedRings(Type type, int rings)
	{
		s_bankedRings[(int)type] += rings;
	}

	/// <summary>
	/// The run's banked rings of each kind, indexed by Type.
	/// </summary>
	public static int[] GetBankedRingBreakdown()
	{
		return s_bankedRings;
	}

	/// <summary>
	/// The rings the run banked from the course, as the screens count them.
	/// </summary>
	public static int RunBankedRingsView
	{
		get { return s_bankedRings[(int)Type.Field]; }
	}

	/// <summary>
	/// The rings the run banked from the course, as the panels after the results name them.
	/// </summary>
	public static int RunRings
	{
		get { return RunBankedRingsView; }
	}

	/// <summary>
	/// The run's final rings: the course's rings with the rates of the ring bonuses and the chao's
	/// levels, with what the character's and the chao's abilities banked, then the mileage course's
	/// and the campaign's rates and the course's addition, then the energy boost.
	/// </summary>
	public static int FinalBankedRings
	{
		get
		{
			float rings = RunBankedRingsView * (1.0f + PowerUps.GetParameter(PowerUps.Type.RingBonus) + ServerInterface.PlayerState.GetChaoRingBonus())
				+ s_bankedRings[(int)Type.CharaBonus] + s_bankedRings[(int)Type.ChaoBonus];
			rings = rings * PowerUps.BonusCoefRing * PowerUps.CampaignCoefRing + PowerUps.BonusAddRing;
			return (int)(rings * EnergyBoostRate);
		}
	}

	/// <summary>
	/// The run's final rings, as the panels after the results name them.
	/// </summary>
	public static int FinalRings
	{
		get { return FinalBankedRings; }
	}

	/// <summary>
	/// Counts pearls of the kind picked up in the run.
	/// </summary>
	public static void AddPerl(Perl kind, int count)
	{
		s_perls[(int)kind] += count;
	}

	public static int GetGoldPerlCount
	{
		get { return s_perls[(int)Perl.Gold]; }
	}

	public static int GetSilverPerlCount
	{
		get { return s_perls[(int)Perl.Silver]; }
	}

	public static int GetCopperPerlCount
	{
		get { return s_perls[(int)Perl.Copper]; }
	}

	/// <summary>
	/// Clears the run's rings for a new run.
	/// </summary>
	public static void Reset()
	{
		s_bankedRings = new int[(int)Type.Count];
		s_perls = new int[(int)Perl.Count];
		numRings = 0;
	}
}
