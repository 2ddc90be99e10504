/*
 * Builds a run-results panel that counts up the final score and ring totals in stages: first the
 * base share, then the character bonus, then the leader, sub and rental chao bonuses, then each
 * energy boost share. DoInitialize must run first. It splits both totals into per-stage shares
 * stored in fields, and it sets m_currentBonusScoreCount and m_currentBonusRingCount to what is
 * left for the base stage. Each DoUpdate stage draws that running base plus its share scaled by
 * the fraction. When the fraction reaches 1, it calls the next DoInitialize helper, which stores
 * the reached totals as the new base, plays the bonus sound, restarts the counter tweens and
 * reveals the matching icon. Stages therefore depend on running in this order.
 */
using UnityEngine;

public class ScoreBreakDownPanel2 : ScorePanelBase {
	[SerializeField]
	private UILabel m_highScore;

	[SerializeField]
	private UILabel m_campaignScore;
	[SerializeField]
	private UILabel m_campaignRing;
	
	[SerializeField] 
	private MenuRsultCharaIcon m_charaIcon;
	[SerializeField] 
	private MenuRsultChaoIcon[] m_chaoIcon;

	[SerializeField] 
	private UISprite[] m_finalScore;
	[SerializeField] 
	private UISprite[] m_finalScoreComma;
	[SerializeField]
	private TweenPosition m_finalScoreTween;
	
	[SerializeField] 
	private UISprite[] m_finalRing;
	[SerializeField] 
	private UISprite[] m_finalRingComma;
	[SerializeField]
	private TweenPosition m_finalRingTween;

	[SerializeField]
	private GameObject m_campaignScoreObject;
	[SerializeField]
	private GameObject m_campaignRingObject;
	
	[SerializeField] 
	private AudioClip m_bonusAudio;
	/// <summary>
	/// Fixed pitch and volume for the bonus stage sound; every stage plays the clip only when the
	/// volume is above 0.
	/// </summary>
	private float m_bonusAudioPitch = 1.2f;
	private float m_bonusAudioVolume = 1.0f;

	[SerializeField] 
	private ParticleSystem m_bonusParticle;

	/// <summary>
	/// The running total each stage adds its share to; it starts as the base share and is advanced
	/// at the end of each stage.
	/// </summary>
	private int m_currentBonusScoreCount;
	private int m_charaBonusScoreCount;
	/// <summary>
	/// Chao score shares indexed by BANK_CHAO_INDEX for the leader, sub and rental slots; slots
	/// with no chao keep their default 0.
	/// </summary>
	private int[] m_chaoBonusScoreCount = new int[3];
	/// <summary>
	/// One score share per energy boost, allocated in DoInitialize only when the inherited
	/// m_energyBoostNum is above 0.
	/// </summary>
	private int	[] m_energyBoostBonusScoreCount = null;
	
	private int m_currentBonusRingCount;
	private int m_charaBonusRingCount;
	/// <summary>
	/// Chao ring shares, indexed and defaulted in the same way as the score shares.
	/// </summary>
	private int[] m_chaoBonusRingCount = new int[3];
	private int	[] m_energyBoostBonusRingCount = null;
	
	public override void DoInitialize(int energyBoostNum)
	{
		base.DoInitialize(energyBoostNum);

		m_highScore.text = LanguageUtils.FormatNumber(ScoreTracker.PreviousHighScore);

		SetFinalScoreSprite(0);
		SetFinalRingSprite(0);
		
		SetAdditionScoreData();
		SetAdditionRingData();

		// The icons are set up here but hidden; each bonus stage reveals its own icon.
		SetCharaIcon();
		SetChaoIcon();
		
		float[] scoreBreakDown	= ScoreTracker.ScoreBreakDown;

		//ボーナスなしの走行距離
		int baseScore = (int)ScoreTracker.CurrentScoreView;

		//キャラクターボーナス
		m_charaBonusScoreCount = (int)(scoreBreakDown[(int)ScoreTracker.ScoreType.CHARACTER_BONUS] + ScoreTracker.CurrentScoreView * PowerUps.GetParameter(PowerUps.Type.ScoreBonus, PowerUps.Source.Chara));

		//チャオのスコアボーナス
		int ownChaoNum = Belletra.DataMediator.GetOwnChaoLeaderId () > 0 ? 1 : 0;
		ownChaoNum += Belletra.DataMediator.GetOwnChaoSubId () > 0 ? 1 : 0;
		ownChaoNum += Belletra.DataMediator.GetOwnChaoRentalId () > 0 ? 1 : 0;
		float addBonusScoreCount = scoreBreakDown [(int)ScoreTracker.ScoreType.CHAO_BONUS];
		// For example, base 10000 with a chao rate of 0.3 and an added 0 gives 3000.
		int bonusScoreCount = (int)((float)baseScore * PowerUps.GetParameter (PowerUps.Type.ScoreBonus, PowerUps.Source.Chao) + addBonusScoreCount);
		// Integer division splits the total evenly and drops any remainder; for example, 3001 over
		// two chao gives 1500 each. With no chao the share is 0, which also avoids dividing by
		// zero.
		bonusScoreCount = (ownChaoNum > 0) ? bonusScoreCount / ownChaoNum : 0;
		if (Belletra.DataMediator.GetOwnChaoLeaderId () > 0) {
			m_chaoBonusScoreCount [Belletra.DataMediator.BANK_CHAO_INDEX.CHAO_01] = bonusScoreCount;
		}
		if (Belletra.DataMediator.GetOwnChaoSubId () > 0) {
			m_chaoBonusScoreCount [Belletra.DataMediator.BANK_CHAO_INDEX.CHAO_02] = bonusScoreCount;
		}
		if (Belletra.DataMediator.GetOwnChaoRentalId () > 0) {
			m_chaoBonusScoreCount [Belletra.DataMediator.BANK_CHAO_INDEX.CHAO_03] = bonusScoreCount;
		}

		//エナジーブーストボーナス
		if (m_energyBoostNum > 0) {
			m_energyBoostBonusScoreCount = new int[m_energyBoostNum];
			// The energy boost total is the final score minus the unbonused score.
			int commonScoreCount = (int)(ScoreTracker.FinalScore - ScoreTracker.NonBonusFinalScore);
			// The loop below subtracts the per-boost share once per boost, so only the remainder
			// is left. The last boost then takes that remainder as well: 1000 over 3 boosts gives
			// 333, 333 and 334.
			int scoreCountParEnergyBoost = commonScoreCount / m_energyBoostNum;
			for(int i = 0; i < m_energyBoostNum; i++){
				m_energyBoostBonusScoreCount[i] = scoreCountParEnergyBoost;
				commonScoreCount -= scoreCountParEnergyBoost;
			}
			m_energyBoostBonusScoreCount[m_energyBoostNum - 1] = scoreCountParEnergyBoost + commonScoreCount;

			for(int i = 0; i < m_energyBoostNum; i++){
				m_currentBonusScoreCount -= m_energyBoostBonusScoreCount[i];
			}
		}

		// The base stage gets whatever the other stages do not claim, so the stages add back up to
		// the final score. For example, 20000 - 1500 - 1500 - 1500 gives 15500.
		m_currentBonusScoreCount = (int)ScoreTracker.FinalScore - m_charaBonusScoreCount
								- m_chaoBonusScoreCount[Belletra.DataMediator.BANK_CHAO_INDEX.CHAO_01] 
								- m_chaoBonusScoreCount[Belletra.DataMediator.BANK_CHAO_INDEX.CHAO_02]
								- m_chaoBonusScoreCount[Belletra.DataMediator.BANK_CHAO_INDEX.CHAO_03];
		// The base is clamped at 0 before the energy boost shares are taken off below.
		m_currentBonusScoreCount = (m_currentBonusScoreCount < 0) ? 0 : m_currentBonusScoreCount;

		if (m_energyBoostNum > 0) {
			for(int i = 0; i < m_energyBoostNum; i++){
				m_currentBonusScoreCount -= m_energyBoostBonusScoreCount[i];
			}
		}




		int[] ringBankedRingCount = RingStorage.GetBankedRingBreakdown();
		// The run ring count that the character and chao ring rates are applied to.
		int	bonusRingCount	= RingStorage.RunBankedRingsView;
		
		
		//キャラクターボーナス
		m_charaBonusRingCount	= (int)(bonusRingCount * PowerUps.GetParameter(PowerUps.Type.RingBonus, PowerUps.Source.Chara) + ringBankedRingCount[(int)RingStorage.RingBankedType.CHARA]);
		
		//チャオのリングボーナス
		int ownChaoRingNum = Belletra.DataMediator.GetOwnChaoLeaderId () > 0 ? 1 : 0;
		ownChaoRingNum += Belletra.DataMediator.GetOwnChaoSubId () > 0 ? 1 : 0;
		ownChaoRingNum += Belletra.DataMediator.GetOwnChaoRentalId () > 0 ? 1 : 0;

		int	addChaoRingCount	= ringBankedRingCount[(int)RingStorage.RingBankedType.CHAO];

		int	bonusChaoRingCountbyChao		= (int)(bonusRingCount * PowerUps.GetParameter(PowerUps.Type.RingBonus, PowerUps.Source.Chao));
		int	bonusChaoRingCountbyLevel	= (int)(bonusRingCount * ServerInterface.PlayerState.GetChaoRingBonus());

		// The total chao ring bonus combines the player's chao level bonus, the chao power-up and
		// rings banked for chao. It is then split evenly among the filled slots with integer
		// division, like the score share.
		int bonusChaoRingCount = bonusChaoRingCountbyLevel + bonusChaoRingCountbyChao + addChaoRingCount;
		bonusChaoRingCount = (ownChaoRingNum > 0) ? bonusChaoRingCount / ownChaoRingNum : 0;


		if (Belletra.DataMediator.GetOwnChaoLeaderId () > 0) {
			m_chaoBonusRingCount [Belletra.DataMediator.BANK_CHAO_INDEX.CHAO_01] = bonusChaoRingCount;
		}
		if (Belletra.DataMediator.GetOwnChaoSubId () > 0) {
			m_chaoBonusRingCount [Belletra.DataMediator.BANK_CHAO_INDEX.CHAO_02] = bonusChaoRingCount;
		}
		if (Belletra.DataMediator.GetOwnChaoRentalId () > 0) {
			m_chaoBonusRingCount [Belletra.DataMediator.BANK_CHAO_INDEX.CHAO_03] = bonusChaoRingCount;
		}

		//エナジーブーストボーナス
		if (m_energyBoostNum > 0) {
			m_energyBoostBonusRingCount = new int[m_energyBoostNum];
			// The energy boost ring share is the banked total minus that total divided by the
			// rate; for example, 300 rings at a rate of 1.5 give 300 - 200 = 100.
			int commonRingCount = RingStorage.FinalBankedRings - (int)(RingStorage.FinalBankedRings / RingStorage.EnergyBoostRate);
			// Split as for the score: the last boost takes the remainder, so 100 over 3 boosts
			// gives 33, 33 and 34.
			int ringCountParEnergyBoost = commonRingCount / m_energyBoostNum;
			for(int i = 0; i < m_energyBoostNum; i++){
				m_energyBoostBonusRingCount[i] = ringCountParEnergyBoost;
				commonRingCount -= ringCountParEnergyBoost;
			}
			m_energyBoostBonusRingCount[m_energyBoostNum - 1] = ringCountParEnergyBoost + commonRingCount;
		}

		// The ring base is what remains after the character and chao shares, clamped at 0 and then
		// reduced by each energy boost share.
		m_currentBonusRingCount = RingStorage.FinalBankedRings - m_charaBonusRingCount
								- m_chaoBonusRingCount[Belletra.DataMediator.BANK_CHAO_INDEX.CHAO_01] 
								- m_chaoBonusRingCount[Belletra.DataMediator.BANK_CHAO_INDEX.CHAO_02]
								- m_chaoBonusRingCount[Belletra.DataMediator.BANK_CHAO_INDEX.CHAO_03];
		m_currentBonusRingCount = (m_currentBonusRingCount < 0) ? 0 : m_currentBonusRingCount;

		if (m_energyBoostNum > 0) {
			for(int i = 0; i < m_energyBoostNum; i++){
				m_currentBonusRingCount -= m_energyBoostBonusRingCount[i];
			}
		}
	}

	/// <summary>
	/// The first stage counts the base share up from zero. At a fraction of 1 it starts the
	/// character stage, whose result becomes this stage's finished flag.
	/// </summary>
	public override bool DoUpdate_ScoreCount(float currentScoreFraction)
	{
		bool isFinish = false;

		int score = (int)(currentScoreFraction * m_currentBonusScoreCount);
		SetFinalScoreSprite(score);

		int ring = (int)(currentScoreFraction * m_currentBonusRingCount);
		SetFinalRingSprite(ring);

		// The high score label follows the running count once it passes the previous best.
		long highScore	= System.Math.Max(score, ScoreTracker.PreviousHighScore);
		m_highScore.text = LanguageUtils.FormatNumber(highScore);

		if (currentScoreFraction >= 1.0f) {
			isFinish = DoInitialize_CharaBonusCount();
		}
	
		return isFinish;
	}

	/// <summary>
	/// Plays the bonus sound, restarts each counter tween only when the character adds to that
	/// counter, and reveals the character icon. It returns true to end the base stage.
	/// </summary>
	private bool DoInitialize_CharaBonusCount()
	{
		if (m_bonusAudioVolume > 0) {
			Audio.PlayClip(m_bonusAudio, false, m_bonusAudioPitch, m_bonusAudioVolume);
		}
		
		if (m_charaBonusScoreCount > 0) {
			m_finalScoreTween.enabled = true;

			m_finalScoreTween.Reset();
			m_finalScoreTween.Play(true);
		}

		if (m_charaBonusRingCount > 0) {
			m_finalRingTween.enabled = true;
			
			m_finalRingTween.Reset();
			m_finalRingTween.Play(true);
		}

		m_charaIcon.gameObject.SetActive(true);
		
		return true;
	}

	public override bool DoUpdate_CharaBonusCount(float currentScoreFraction)
	{
		bool isFinish = false;

		int score = m_currentBonusScoreCount;
		// Adds the character share on top of the base, truncating the scaled share; for example,
		// 15500 + (int)(0.5 * 1500) gives 16250.
		score += (int)(currentScoreFraction * m_charaBonusScoreCount);
		SetFinalScoreSprite(score);
		int ring = m_currentBonusRingCount;
		ring += (int)(currentScoreFraction * m_charaBonusRingCount);
		SetFinalRingSprite(ring);

		long highScore	= System.Math.Max(score, ScoreTracker.PreviousHighScore);
		m_highScore.text = LanguageUtils.FormatNumber(highScore);

		if (currentScoreFraction >= 1.0f) {
			// The totals reached here become the base for the leader chao stage.
			isFinish = DoInitialize_LeaderChaoBonusCount(score, ring);
		}

		return isFinish;
	}

	/// <summary>
	/// Stores the totals reached so far as the new base. When a leader chao is set, it also plays
	/// the sound, restarts the tweens whose leader share is above 0 and reveals the leader chao
	/// icon. It returns true even when no leader chao is set.
	/// </summary>
	private bool DoInitialize_LeaderChaoBonusCount(int bonusScoreCount, int bonusRingCount)
	{
		m_currentBonusScoreCount = bonusScoreCount;
		m_currentBonusRingCount = bonusRingCount;

		int chaoId = Belletra.DataMediator.GetOwnChaoLeaderId ();
		
		if (chaoId > 0) {
			if (m_bonusAudioVolume > 0) {
				Audio.PlayClip(m_bonusAudio, false, m_bonusAudioPitch, m_bonusAudioVolume);
			}
			
			if (m_chaoBonusScoreCount[Belletra.DataMediator.BANK_CHAO_INDEX.CHAO_01] > 0) {
				m_finalScoreTween.enabled = true;
				
				m_finalScoreTween.Reset();
				m_finalScoreTween.Play(true);
			}

			if (m_chaoBonusRingCount[Belletra.DataMediator.BANK_CHAO_INDEX.CHAO_01] > 0) {
				m_finalRingTween.enabled = true;
				
				m_finalRingTween.Reset();
				m_finalRingTween.Play(true);
			}
			
			m_chaoIcon[Belletra.DataMediator.BANK_CHAO_INDEX.CHAO_01].gameObject.SetActive(true);
		}
		
		return true;
	}

	public override bool DoUpdate_LeaderChaoBonusCount(float currentScoreFraction)
	{
		bool isFinish = false;
		
		int score = m_currentBonusScoreCount;
		// With no leader chao the share is 0, so this stage only redraws the carried total.
		score += (int)(currentScoreFraction * m_chaoBonusScoreCount[Belletra.DataMediator.BANK_CHAO_INDEX.CHAO_01]);
		SetFinalScoreSprite(score);
		int ring = m_currentBonusRingCount;
		ring += (int)(currentScoreFraction * m_chaoBonusRingCount[Belletra.DataMediator.BANK_CHAO_INDEX.CHAO_01]);
		SetFinalRingSprite(ring);

		long highScore	= System.Math.Max(score, ScoreTracker.PreviousHighScore);
		m_highScore.text = LanguageUtils.FormatNumber(highScore);

		if (currentScoreFraction >= 1.0f) {
			isFinish = DoInitialize_SubChaoBonusCount(score, ring);
		}
	
		return isFinish;
	}

	/// <summary>
	/// Stores the running totals and, only when a sub chao is set, plays the sound, restarts the
	/// tweens for nonzero shares and reveals the sub chao icon.
	/// </summary>
	private bool DoInitialize_SubChaoBonusCount(int bonusScoreCount, int bonusRingCount)
	{
		m_currentBonusScoreCount = bonusScoreCount;
		m_currentBonusRingCount = bonusRingCount;

		int chaoId = Belletra.DataMediator.GetOwnChaoSubId ();

		if (chaoId > 0) {
			if (m_bonusAudioVolume > 0) {
				Audio.PlayClip(m_bonusAudio, false, m_bonusAudioPitch, m_bonusAudioVolume);
			}
			
			if (m_chaoBonusScoreCount[Belletra.DataMediator.BANK_CHAO_INDEX.CHAO_02] > 0) {
				m_finalScoreTween.enabled = true;
				
				m_finalScoreTween.Reset();
				m_finalScoreTween.Play(true);
			}
			
			if (m_chaoBonusRingCount[Belletra.DataMediator.BANK_CHAO_INDEX.CHAO_02] > 0) {
				m_finalRingTween.enabled = true;
				
				m_finalRingTween.Reset();
				m_finalRingTween.Play(true);
			}
			
			m_chaoIcon[Belletra.DataMediator.BANK_CHAO_INDEX.CHAO_02].gameObject.SetActive(true);
		}
		
		return true;
	}

	/// <summary>
	/// Counts the sub chao share on top of the total carried from the leader stage.
	/// </summary>
	public override bool DoUpdate_SubChaoBonusCount(float currentScoreFraction)
	{
		bool isFinish = false;
		
		int score = m_currentBonusScoreCount;
		score += (int)(currentScoreFraction * m_chaoBonusScoreCount[Belletra.DataMediator.BANK_CHAO_INDEX.CHAO_02]);
		SetFinalScoreSprite(score);
		int ring = m_currentBonusRingCount;
		ring += (int)(currentScoreFraction * m_chaoBonusRingCount[Belletra.DataMediator.BANK_CHAO_INDEX.CHAO_02]);
		SetFinalRingSprite(ring);
		
		long highScore	= System.Math.Max(score, ScoreTracker.PreviousHighScore);
		m_highScore.text = LanguageUtils.FormatNumber(highScore);

		if (currentScoreFraction >= 1.0f) {
			isFinish = DoInitialize_RentalChaoBonusCount(score, ring);
		}
		
		return isFinish;
	}

	/// <summary>
	/// Stores the running totals and, only when a rental chao is set, plays the sound, restarts the
	/// tweens for nonzero shares and reveals the rental chao icon.
	/// </summary>
	private bool DoInitialize_RentalChaoBonusCount(int bonusScoreCount, int bonusRingCount)
	{
		m_currentBonusScoreCount = bonusScoreCount;
		m_currentBonusRingCount = bonusRingCount;

		int chaoId = Belletra.DataMediator.GetOwnChaoRentalId ();
		
		if (chaoId > 0) {
			if (m_bonusAudioVolume > 0) {
				Audio.PlayClip(m_bonusAudio, false, m_bonusAudioPitch, m_bonusAudioVolume);
			}
			
			if (m_chaoBonusScoreCount[Belletra.DataMediator.BANK_CHAO_INDEX.CHAO_03] > 0) {
				m_finalScoreTween.enabled = true;
				
				m_finalScoreTween.Reset();
				m_finalScoreTween.Play(true);
			}
			
			if (m_chaoBonusRingCount[Belletra.DataMediator.BANK_CHAO_INDEX.CHAO_03] > 0) {
				m_finalRingTween.enabled = true;
				
				m_finalRingTween.Reset();
				m_finalRingTween.Play(true);
			}
			
			m_chaoIcon[Belletra.DataMediator.BANK_CHAO_INDEX.CHAO_03].gameObject.SetActive(true);
		}
		
		return true;
	}

	/// <summary>
	/// Counts the rental chao share on top of the carried total. At a fraction of 1 it resets the
	/// energy boost index to 0 before the first boost stage starts.
	/// </summary>
	public override bool DoUpdate_RentalChaoBonusCount(float currentScoreFraction)
	{
		bool isFinish = false;
		
		int score = m_currentBonusScoreCount;
		score += (int)(currentScoreFraction * m_chaoBonusScoreCount[Belletra.DataMediator.BANK_CHAO_INDEX.CHAO_03]);
		SetFinalScoreSprite(score);
		int ring = m_currentBonusRingCount;
		ring += (int)(currentScoreFraction * m_chaoBonusRingCount[Belletra.DataMediator.BANK_CHAO_INDEX.CHAO_03]);
		SetFinalRingSprite(ring);
		
		long highScore	= System.Math.Max(score, ScoreTracker.PreviousHighScore);
		m_highScore.text = LanguageUtils.FormatNumber(highScore);

		if (currentScoreFraction >= 1.0f) {
			this.m_energyBoostcurrentNum = 0;
			isFinish = DoInitialize_EnergyBoostBonusCount(score, ring);
		}
	
		return isFinish;
	}

	/// <summary>
	/// Stores the running totals. While the index still points at a boost share, it plays the sound
	/// and restarts the tweens for that boost's nonzero shares; it returns true in either case.
	/// </summary>
	private bool DoInitialize_EnergyBoostBonusCount(int bonusScoreCount, int bonusRingCount)
	{
		m_currentBonusScoreCount = bonusScoreCount;
		m_currentBonusRingCount = bonusRingCount;
		
		if(m_energyBoostBonusScoreCount != null && m_energyBoostcurrentNum < m_energyBoostBonusScoreCount.Length){
			if (m_bonusAudioVolume > 0) {
				Audio.PlayClip(m_bonusAudio, false, m_bonusAudioPitch, m_bonusAudioVolume);
			}
			
			if(m_energyBoostBonusScoreCount[m_energyBoostcurrentNum] > 0){
				m_finalScoreTween.enabled = true;

				m_finalScoreTween.Reset();
				m_finalScoreTween.Play(true);
			}

			if(m_energyBoostBonusRingCount[m_energyBoostcurrentNum] > 0){
				m_finalRingTween.enabled = true;
				
				m_finalRingTween.Reset();
				m_finalRingTween.Play(true);
			}
		}
		
		return true;
	}

	/// <summary>
	/// Counts the share of the boost at the current index on top of the carried total. At a
	/// fraction of 1 it moves the index to the next boost and sets that boost up.
	/// </summary>
	public override bool DoUpdate_EnergyBoostBonusCount(float currentScoreFraction)
	{
		bool isFinish = false;
		
		int score = m_currentBonusScoreCount;
		score += (int)(currentScoreFraction * m_energyBoostBonusScoreCount[m_energyBoostcurrentNum]);
		SetFinalScoreSprite(score);
		int ring = m_currentBonusRingCount;
		ring += (int)(currentScoreFraction * m_energyBoostBonusRingCount[m_energyBoostcurrentNum]);
		SetFinalRingSprite(ring);
		
		long highScore	= System.Math.Max(score, ScoreTracker.PreviousHighScore);
		m_highScore.text = LanguageUtils.FormatNumber(highScore);

		if (currentScoreFraction >= 1.0f) {
			++m_energyBoostcurrentNum;
			isFinish = DoInitialize_EnergyBoostBonusCount(score, ring);
		}
		
		return isFinish;
	}
	
	/// <summary>
	/// Writes digits from the right, with element 0 as the ones place. For example, 4321 lights
	/// four sprites, from '1' up to '4', and one comma, because 4 &gt; 3.
	/// </summary>
	private void SetFinalScoreSprite(int score)
	{
		string sScore = score.ToString();
		int digitNum = sScore.Length;
		
		for (int i = 0; i < m_finalScore.Length; i++) {
			if (digitNum > i) {
				m_finalScore[i].enabled = true;
				m_finalScore[i].spriteName = FINAL_SCORE_SPRITE_NAME + sScore[digitNum - 1 - i];
			} else {
				m_finalScore[i].enabled = false;
			}
		}
		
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
	/// Applies the same right-to-left digit and comma layout to the ring counter sprites.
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
	/// Shows the score campaign banner only when BonusCoefScore is above 1.0. It returns the
	/// coefficient, or 1.0 when no banner object is assigned.
	/// </summary>
	float SetAdditionScoreData()
	{
		float scoreCoef = 1.0f;
		
		if (this.m_campaignScoreObject != null) {
			scoreCoef = PowerUps.BonusCoefScore;

			if (1.0f < scoreCoef) {
				if (this.m_campaignScore != null) {
					string text = LanguageStrings.First.GetString ("MILEAGE_BONUS");
					// The localized pattern gets an empty first argument and the coefficient as
					// its second.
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
	
	/// <summary>
	/// The ring banner uses the product of BonusCoefRing and CampaignCoefRing; for example, 1.5 *
	/// 2.0 gives 3.0.
	/// </summary>
	float SetAdditionRingData()
	{
		float ringCoef = 1.0f;
		
		if (this.m_campaignRingObject != null) {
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

	void SetCharaIcon()
	{
		// Builds the character item id from the current character, reads the owned level for that
		// id and sets up the icon with both.
		int charaId = Belletra.Constants.MakeId (Belletra.Constants.ItemType.characters, (int)CharacterManager.CurrentCharacter);
		int charaLv = Belletra.DataMediator.GetOwnCharacterLevelById (charaId);
		
		m_charaIcon.Init (charaId, charaLv);
		m_charaIcon.gameObject.SetActive (false);
	}
	
	/// <summary>
	/// Sets up an icon only for each slot that holds a chao, but hides all three. Each chao stage
	/// shows its icon again only when that slot's id is above 0.
	/// </summary>
	void SetChaoIcon()
	{
		int chaoId = 0;
		
		chaoId = Belletra.DataMediator.GetOwnChaoLeaderId ();
		if (chaoId > 0) {
			int chaoLevel = Belletra.DataMediator.GetOwnChaoLeaderLevel ();
			int chaoRarity = Belletra.DataMediator.GetOwnChaoLeaderRarity ();
			m_chaoIcon[Belletra.DataMediator.BANK_CHAO_INDEX.CHAO_01].Init (chaoId, chaoLevel, chaoRarity);
		}
		m_chaoIcon[Belletra.DataMediator.BANK_CHAO_INDEX.CHAO_01].gameObject.SetActive (false);
		
		chaoId = Belletra.DataMediator.GetOwnChaoSubId ();
		if (chaoId > 0) {
			int chaoLevel = Belletra.DataMediator.GetOwnChaoSubLevel ();
			int chaoRarity = Belletra.DataMediator.GetOwnChaoSubRarity ();
			m_chaoIcon[Belletra.DataMediator.BANK_CHAO_INDEX.CHAO_02].Init (chaoId, chaoLevel, chaoRarity);
		}
		m_chaoIcon[Belletra.DataMediator.BANK_CHAO_INDEX.CHAO_02].gameObject.SetActive (false);
		
		chaoId = Belletra.DataMediator.GetOwnChaoRentalId ();
		if (chaoId > 0) {
			int chaoLevel = Belletra.DataMediator.GetOwnChaoRentalLevel ();
			int chaoRarity = Belletra.DataMediator.GetOwnChaoRentalRarity ();
			m_chaoIcon[Belletra.DataMediator.BANK_CHAO_INDEX.CHAO_03].Init (chaoId, chaoLevel, chaoRarity);
		}
		m_chaoIcon[Belletra.DataMediator.BANK_CHAO_INDEX.CHAO_03].gameObject.SetActive (false);
	}
}
