/*
 * Builds a run-results panel that shows a fixed breakdown of score, rings and bonuses, read from
 * ScoreTracker, RingStorage, PowerUps, PlayRatingScore and PlayerState. DoInitialize fills every
 * breakdown label once and ends by calling DoUpdate_ScoreCount(1f), so the large final score and
 * ring counters appear at their full values straight away. The character, chao and energy boost
 * stages inherited from ScorePanelBase have nothing to count here and report finished on their
 * first call. The digit sprites for both counters are filled from the right, with comma sprites
 * added for every three digits.
 */
using UnityEngine;

public class ScoreBreakDownPanel : ScorePanelBase {

	[SerializeField]
	private UILabel	m_distScore;
	[SerializeField] 
	private UILabel	m_perlScore;
	[SerializeField] 
	private UILabel	m_enemyCount;
	[SerializeField] 
	private UILabel	m_enemyScore;
	[SerializeField] 
	private UILabel	m_itemScore;
	[SerializeField] 
	private UILabel	m_ringBonusScore;
	[SerializeField] 
	private UILabel	m_milageScore;
	[SerializeField] 
	private UILabel	m_charaBonusScore;
	[SerializeField] 
	private UILabel	m_chaoBonusScore;

	[SerializeField] 
	private UILabel	m_highScore;
	[SerializeField] 
	private UILabel	m_distance;
	[SerializeField] 
	private UILabel	m_goldPerlCount;
	[SerializeField] 
	private UILabel	m_silverPerlCount;
	[SerializeField] 
	private UILabel	m_copperPerlCount;
	[SerializeField] 
	private UILabel	m_fieldRingCount;
	[SerializeField] 
	private UILabel	m_aerialRingCount;
	[SerializeField] 
	private UILabel	m_scoreBonusRingCount;
	[SerializeField] 
	private UILabel	m_milageRingCount;
	[SerializeField] 
	private UILabel	m_charaBonusRingCount;
	[SerializeField] 
	private UILabel	m_chaoBonusRingCount;
	[SerializeField] 
	private UILabel	m_itemBonusRingCount;
	[SerializeField] 
	private UILabel	m_goldStarCount;
	
	[SerializeField]
	private UILabel m_campaignScore;
	[SerializeField]
	private UILabel m_campaignRing;

	/// <summary>
	/// Digit sprites for the final score, ordered from the ones place upward, so element 0 always
	/// shows the last digit of the number.
	/// </summary>
	[SerializeField] 
	private UISprite[] m_finalScore;
	/// <summary>
	/// Comma sprites between digit groups; element i is shown only when the number has more than
	/// 3*(i+1) digits.
	/// </summary>
	[SerializeField] 
	private UISprite[] m_finalScoreComma;
	/// <summary>
	/// Ring total digits, ordered ones place first in the same way as m_finalScore.
	/// </summary>
	[SerializeField] 
	private UISprite[] m_finalRing;
	[SerializeField] 
	private UISprite[] m_finalRingComma;

	/// <summary>
	/// Optional campaign banners; when one is left unassigned, its SetAddition method returns 1.0
	/// and changes nothing.
	/// </summary>
	[SerializeField]
	private GameObject m_campaignScoreObject;
	[SerializeField]
	private GameObject m_campaignRingObject;

	/// <summary>
	/// Zeroes the large counters, sets up the campaign banners and fills the breakdown, then
	/// redraws the counters at their full totals.
	/// </summary>
	public override void DoInitialize(int energyBoostNum)
	{
		base.DoInitialize(energyBoostNum);

		m_highScore.text	= LanguageUtils.FormatNumber(ScoreTracker.PreviousHighScore);
		m_distance.text = LanguageUtils.FormatNumber(0);
		m_fieldRingCount.text = LanguageUtils.FormatNumber(0);

		SetFinalScoreSprite(0);
		SetFinalRingSprite(0);

		SetAdditionScoreData();
		SetAdditionRingData();

		// The travelled distance is truncated, not rounded, so 123.9 is shown as 123.
		int distance = (int)ScoreTracker.SonicDistanceTravelled;
		m_distance.text = LanguageUtils.FormatNumber(distance);
		
		// Each score part is looked up by its ScoreType index and truncated to a whole number when
		// shown.
		float[] scoreBreakDown	= ScoreTracker.ScoreBreakDown;
		
		long distanceScore	= (long)scoreBreakDown[(int)ScoreTracker.ScoreType.DISTANCE];
		m_distScore.text = LanguageUtils.FormatNumber(distanceScore);
		
		long goldPearlCount	= RingStorage.GetGoldPerlCount;
		m_goldPerlCount.text = LanguageUtils.FormatNumber(goldPearlCount);
		long silverPearlCount	= RingStorage.GetSilverPerlCount;
		m_silverPerlCount.text = LanguageUtils.FormatNumber(silverPearlCount);
		long copperPearlCount	= RingStorage.GetCopperPerlCount;
		m_copperPerlCount.text = LanguageUtils.FormatNumber(copperPearlCount);
		
		long pearlScore	= (long)scoreBreakDown[(int)ScoreTracker.ScoreType.MATERIAL];
		m_perlScore.text = LanguageUtils.FormatNumber(pearlScore);

		long enemyCount = PlayRatingScore.DestroyEnemy;
		m_enemyCount.text = LanguageUtils.FormatNumber(enemyCount);
		long enemyScore	= (long)scoreBreakDown[(int)ScoreTracker.ScoreType.ENEMY];
		m_enemyScore.text = LanguageUtils.FormatNumber(enemyScore);
		
		long	itemScore		= (long)scoreBreakDown[(int)ScoreTracker.ScoreType.ITEM];
		m_itemScore.text = LanguageUtils.FormatNumber(itemScore);
		
		long	ringBonusScore		= (long)scoreBreakDown[(int)ScoreTracker.ScoreType.RING];
		m_ringBonusScore.text = LanguageUtils.FormatNumber(ringBonusScore);
		// Adds the banked character bonus to the current score times the character score-bonus
		// rate; for example, 500 + 10000 * 0.1 gives 1500.
		long	charaBonusScore		= (long)(scoreBreakDown[(int)ScoreTracker.ScoreType.CHARACTER_BONUS] + ScoreTracker.CurrentScoreView * PowerUps.GetParameter(PowerUps.Type.ScoreBonus, PowerUps.Source.Chara));
		m_charaBonusScore.text = LanguageUtils.FormatNumber(charaBonusScore);
		long	chaoBonusScore		= (long)(scoreBreakDown[(int)ScoreTracker.ScoreType.CHAO_BONUS] + ScoreTracker.CurrentScoreView * PowerUps.GetParameter(PowerUps.Type.ScoreBonus, PowerUps.Source.Chao));
		m_chaoBonusScore.text = LanguageUtils.FormatNumber(chaoBonusScore);

		// Only the part of the coefficient above 1 counts as extra; for example, add 0, base 20000
		// and coefficient 1.5 give 0 + 20000 * 0.5 = 10000, and a coefficient of 1.0 leaves only
		// the added amount.
		long	milageScore		= (long)PowerUps.BonusAddScore + (long)(ScoreTracker.NonBonusFinalScore * (PowerUps.BonusCoefScore - 1.0f));
		m_milageScore.text = LanguageUtils.FormatNumber(milageScore);

		int[] ringBankedRingCount = RingStorage.GetBankedRingBreakdown();
				
		int	fieldRingCount	= ringBankedRingCount[(int)RingStorage.RingBankedType.FIELD];
		m_fieldRingCount.text = LanguageUtils.FormatNumber(fieldRingCount);

		// The character, chao and item rows scale this unscaled run count. It is overwritten
		// further down, so those rows must stay above that reassignment.
		int	bonusRingCount	= RingStorage.RunBankedRingsView;
		
		// Rate times run rings, plus rings banked for the character; for example, 100 * 0.2 + 15
		// gives 35.
		long	charaBonusRingCount	= (long)(bonusRingCount * PowerUps.GetParameter(PowerUps.Type.RingBonus, PowerUps.Source.Chara) + ringBankedRingCount[(int)RingStorage.RingBankedType.CHARA]);
		m_charaBonusRingCount.text = LanguageUtils.FormatNumber(charaBonusRingCount);

		// The chao row adds three parts: the player's chao ring bonus rate and the chao power-up
		// rate, each applied to the run rings, plus rings banked for chao.
		long	chaoBonusRingCount	= (long)(bonusRingCount * ServerInterface.PlayerState.GetChaoRingBonus()
		                       + bonusRingCount * PowerUps.GetParameter(PowerUps.Type.RingBonus, PowerUps.Source.Chao) + ringBankedRingCount[(int)RingStorage.RingBankedType.CHAO]);
		m_chaoBonusRingCount.text = LanguageUtils.FormatNumber(chaoBonusRingCount);
		long	itemBonusRingCount		= (long)(bonusRingCount * PowerUps.GetParameter(PowerUps.Type.RingBonus, PowerUps.Source.Item));
		m_itemBonusRingCount.text = LanguageUtils.FormatNumber(itemBonusRingCount);

		// Rescales the run rings by every ring bonus; for example, 100 rings with a total
		// RingBonus of 0.2 and a chao bonus of 0.1 give (int)(100 * 1.3) = 130.
		bonusRingCount = (int)((float)bonusRingCount * (1f + PowerUps.GetParameter(PowerUps.Type.RingBonus) + ServerInterface.PlayerState.GetChaoRingBonus()));

		// Uses the rescaled count, so with 130 rings, an added amount of 0 and a coefficient of
		// 2.0, the mileage ring row shows 130.
		long milageRingCount = (long)PowerUps.BonusAddRing + (long)((float)bonusRingCount * (PowerUps.BonusCoefRing - 1.0f));
		m_milageRingCount.text = LanguageUtils.FormatNumber(milageRingCount);

		m_goldStarCount.text = LanguageUtils.FormatNumber(ScoreTracker.FinalStarCount);
		
		// Puts the full totals on the large counters, because this panel does not animate them.
		DoUpdate_ScoreCount(1f);
	}
	
	/// <summary>
	/// Scales the final score and banked rings by the fraction and shows whichever is higher, the
	/// running score or the previous high score. The result is false at any fraction.
	/// </summary>
	public override bool DoUpdate_ScoreCount(float currentScoreFraction)
	{
		bool isFinish = false;
	
		int score = (int)(currentScoreFraction * ScoreTracker.FinalScore);
		SetFinalScoreSprite(score);

		int ring = (int)(currentScoreFraction * RingStorage.FinalBankedRings);
		SetFinalRingSprite(ring);

		long highScore	= System.Math.Max(score, ScoreTracker.PreviousHighScore);
		m_highScore.text = LanguageUtils.FormatNumber(highScore);
	
		return isFinish;
	}

	/// <summary>
	/// No character bonus is counted on this panel, so the stage is finished at once; the chao and
	/// energy boost stages below behave the same way.
	/// </summary>
	public override bool DoUpdate_CharaBonusCount(float currentScoreFraction)
	{
		bool isFinish = true;
		
		return isFinish;
	}

	public override bool DoUpdate_LeaderChaoBonusCount(float currentScoreFraction)
	{
		bool isFinish = true;
		
		return isFinish;
	}

	public override bool DoUpdate_SubChaoBonusCount(float currentScoreFraction)
	{
		bool isFinish = true;
		
		return isFinish;
	}
	
	public override bool DoUpdate_RentalChaoBonusCount(float currentScoreFraction)
	{
		bool isFinish = true;
	
		return isFinish;
	}
	
	public override bool DoUpdate_EnergyBoostBonusCount(float currentScoreFraction)
	{
		bool isFinish = true;
		
		return isFinish;
	}

	/// <summary>
	/// Writes digits from the right. For example, 1234567 gives "1234567" with 7 digits, so sprite
	/// 0 gets the '7', sprite 6 gets the '1', and any sprites past the seventh are hidden.
	/// </summary>
	private void SetFinalScoreSprite(int score)
	{
		string sScore = score.ToString();
		int digitNum = sScore.Length;

		for (int i = 0; i < m_finalScore.Length; i++) {
			if (digitNum > i) {
				m_finalScore[i].enabled = true;
				// The sprite name is the base sprite name followed by the digit character.
				m_finalScore[i].spriteName = FINAL_SCORE_SPRITE_NAME + sScore[digitNum - 1 - i];
			} else {
				m_finalScore[i].enabled = false;
			}
		}

		// With 7 digits, comma 0 (7 > 3) and comma 1 (7 > 6) are shown and comma 2 (7 > 9) is
		// hidden.
		const int commaDigit = 3;
		for (int i = 0; i < m_finalScoreComma.Length; i++) {
			if (digitNum > commaDigit * (i + 1)) {
				m_finalScoreComma[i].enabled = true;
			} else {
				m_finalScoreComma[i].enabled = false;
			}
		}
	}

	/// <summary>
	/// Applies the same right-to-left digit and comma layout as SetFinalScoreSprite to the ring
	/// counter sprites.
	/// </summary>
	private void SetFinalRingSprite(int count)
	{
		string sCount = count.ToString();
		int digitNum = sCount.Length;
		
		for (int i = 0; i < m_finalRing.Length; i++) {
			if (digitNum > i) {
				m_finalRing[i].enabled = true;
				m_finalRing[i].spriteName = FINAL_SCORE_SPRITE_NAME + sCount[digitNum - 1 - i];
			} else {
				m_finalRing[i].enabled = false;
			}
		}
		
		const int commaDigit = 3;
		for (int i = 0; i < m_finalRingComma.Length; i++) {
			if (digitNum > commaDigit * (i + 1)) {
				m_finalRingComma[i].enabled = true;
			} else {
				m_finalRingComma[i].enabled = false;
			}
		}
	}

	/// <summary>
	/// Shows the score campaign banner and returns the score coefficient, or 1.0 when no banner
	/// object is assigned.
	/// </summary>
	float SetAdditionScoreData()
	{
		float scoreCoef = 1.0f;
		
		if (this.m_campaignScoreObject != null) {
			scoreCoef = PowerUps.BonusCoefScore;
			
			// The banner is shown only when the coefficient is above 1.0; at exactly 1.0 it is
			// hidden.
			if (1.0f < scoreCoef) {
				if (this.m_campaignScore != null) {
					string text = LanguageStrings.First.GetString ("MILEAGE_BONUS");
					// The localized pattern gets an empty string as its first argument and the
					// coefficient as its second.
					text = string.Format (text, string.Empty, scoreCoef);
					this.m_campaignScore.text = text;
				}
				this.m_campaignScoreObject.SetActive(true);
			} else {
				this.m_campaignScoreObject.SetActive(false);
			}
		}
		
		return scoreCoef;
	}

	float SetAdditionRingData()
	{
		float ringCoef = 1.0f;
		
		if (this.m_campaignRingObject != null) {
			// The ring coefficient is the product of both multipliers; for example, 1.5 * 2.0
			// gives 3.0, which shows the banner.
			ringCoef = PowerUps.BonusCoefRing * PowerUps.CampaignCoefRing;
			
			if (1.0f < ringCoef) {
				if (this.m_campaignRing != null) {
					string text = LanguageStrings.First.GetString ("MILEAGE_BONUS");
					text = string.Format (text, string.Empty, ringCoef);
					this.m_campaignRing.text = text;
				}
				this.m_campaignRingObject.SetActive(true);
			} else {
				this.m_campaignRingObject.SetActive(false);
			}
		}
		
		return ringCoef;
	}
}
