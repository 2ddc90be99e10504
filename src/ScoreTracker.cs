/// <summary>
/// The running values of the current run's score: the score of each kind the run adds up, the
/// distance, the gold stars, and from them the final score with the bonuses of the character, the
/// chao, the mileage course and the energy boost, and whether it beats the player's best.
/// </summary>
public class ScoreTracker
{
	/// <summary>
	/// The kinds of score the run adds up, as the breakdown holds them.
	/// </summary>
	public enum Score
	{
		Distance,		// metres run
		Material,		// pearls
		Enemy,			// enemies beaten
		Item,			// items used
		Ring,			// the rings' bonus
		Chara,			// added by the character's abilities
		Chao,			// added by the chao's abilities
		Count
	}

	/// <summary>
	/// The breakdown's kinds under the results panels' names: the same slots as Score.
	/// </summary>
	public enum ScoreType
	{
		DISTANCE		= Score.Distance,
		MATERIAL		= Score.Material,
		ENEMY			= Score.Enemy,
		ITEM			= Score.Item,
		RING			= Score.Ring,
		CHARACTER_BONUS	= Score.Chara,
		CHAO_BONUS		= Score.Chao,
	}

	private static float[] s_scoreBreakDown = new float[(int)Score.Count];

	/// <summary>
	/// How far the runner has gone in this run, in metres.
	/// </summary>
	public static float SonicDistanceTravelled { get; set; }

	/// <summary>
	/// The check points the runner has passed in this run.
	/// </summary>
	public static int PastCheckPoint { get; set; }

	/// <summary>
	/// The player's best score before this run.
	/// </summary>
	public static long PreviousHighScore { get; set; }

	/// <summary>
	/// What the energy spent on the run multiplies the score by, in thousandths: 1000 is no boost.
	/// </summary>
	public static int EnergyBoost { get; set; } = 1000;

	/// <summary>
	/// The run's score of each kind, indexed by Score.
	/// </summary>
	public static float[] ScoreBreakDown
	{
		get { return s_scoreBreakDown; }
	}

	/// <summary>
	/// Adds to the run's score of the kind.
	/// </summary>
	public static void AddScore(Score type, float score)
	{
		s_scoreBreakDown[(int)type] += score;
	}

	/// <summary>
	/// The score as the screens show it, as the run counts it up: the kinds the run itself earns,
	/// before the character's and the chao's.
	/// </summary>
	public static long CurrentScoreView
	{
		get
		{
			float score = 0.0f;
			for (int i = (int)Score.Distance; i <= (int)Score.Ring; ++i)
			{
				score += s_scoreBreakDown[i];
			}
			return (long)score;
		}
	}

	/// <summary>
	/// The score with the bonuses of the character, the chao and the items (their rates of the
	/// run's score and what their abilities added), before the mileage course and the energy boost.
	/// </summary>
	public static long NonBonusFinalScore
	{
		get
		{
			return (long)(CurrentScoreView * (1.0f + PowerUps.GetParameter(PowerUps.Type.ScoreBonus))
				+ s_scoreBreakDown[(int)Score.Chara] + s_scoreBreakDown[(int)Score.Chao]);
		}
	}

	/// <summary>
	/// The run's final score: the mileage course's rate and addition on the score with bonuses,
	/// then the energy boost.
	/// </summary>
	public static long FinalScore
	{
		get
		{
			float score = NonBonusFinalScore * PowerUps.BonusCoefScore + PowerUps.BonusAddScore;
			return (long)(score * EnergyBoost / 1000.0f);
		}
	}

	/// <summary>
	/// Whether the run beat the player's best.
	/// </summary>
	public static bool HighScoreAchived
	{
		get { return FinalScore > PreviousHighScore; }
	}

	/// <summary>
	/// The player's best after this run.
	/// </summary>
	public static long HighScore
	{
		get { return System.Math.Max(FinalScore, PreviousHighScore); }
	}

	/// <summary>
	/// The gold stars the run's play ratings gave.
	/// </summary>
	public static int FinalStarCount
	{
		get { return PlayRatingScore.GetStarCount(PlayRatingScore.enPlayRating.enGold); }
	}

	/// <summary>
	/// The run's gold stars, as the panels after the results name them.
	/// </summary>
	public static int GoldStarCount
	{
		get { return FinalStarCount; }
	}

	/// <summary>
	/// The gold stars the rating in hand gives: one for each of the aerial, ring and enemy ratings
	/// that is gold.
	/// </summary>
	public static int AddStarCount
	{
		get
		{
			int count = 0;
			count += (PlayRatingScore.GetAerialRating() == PlayRatingScore.enPlayRating.enGold) ? 1 : 0;
			count += (PlayRatingScore.GetRingRating() == PlayRatingScore.enPlayRating.enGold) ? 1 : 0;
			count += (PlayRatingScore.GetEnemyRating() == PlayRatingScore.enPlayRating.enGold) ? 1 : 0;
			return count;
		}
	}

	/// <summary>
	/// Clears the run's figures for a new run.
	/// </summary>
	public static void Reset()
	{
		s_scoreBreakDown = new float[(int)Score.Count];
		SonicDistanceTravelled = 0.0f;
		PastCheckPoint = 0;
	}
}
