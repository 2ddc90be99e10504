/*
 * Fills a results breakdown panel with score and ring figures each time it is enabled. OnEnable
 * starts DoInitialise, which first decides whether the score and ring campaign banners are shown.
 * It then writes the breakdown labels in a single frame, reading ScoreTracker, RingStorage,
 * PlayRatingScore and PowerUps. Last, it draws the final score and final ring totals as per-digit
 * sprites through SetFinalScoreSprite and SetFinalRingSprite. Several bonus rows are computed here
 * from power-up parameters rather than read whole from a breakdown, so they reflect those
 * parameters as they stand when the panel is enabled.
 */
using UnityEngine;
using System.Collections;

public class AfterScoreBreakDownPanel : MonoBehaviour
{
    /// <summary>
    /// Prefix for digit sprite names, shared by the score and ring digits: appending the character
    /// '7' gives "fig_score_7".
    /// </summary>
    private const string FINAL_SCORE_SPRITE_NAME = "fig_score_";
    
    [SerializeField] private UILabel m_distScore;
    
    [SerializeField] private UILabel m_perlScore;
    
    [SerializeField] private UILabel m_enemyCount;

    [SerializeField] private UILabel m_enemyScore;

    [SerializeField] private UILabel m_itemScore;

    [SerializeField] private UILabel m_ringBonusScore;

    [SerializeField] private UILabel m_milageScore;

    [SerializeField] private UILabel m_charaBonusScore;

    [SerializeField] private UILabel m_chaoBonusScore;

    [SerializeField] private UILabel m_highScore;

    [SerializeField] private UILabel m_distance;

    [SerializeField] private UILabel m_goldPerlCount;

    [SerializeField] private UILabel m_silverPerlCount;

    [SerializeField] private UILabel m_copperPerlCount;

    [SerializeField] private UILabel m_fieldRingCount;

    [SerializeField] private UILabel m_aerialRingCount;

    [SerializeField] private UILabel m_scoreBonusRingCount;

    [SerializeField] private UILabel m_milageRingCount;

    [SerializeField] private UILabel m_charaBonusRingCount;

    [SerializeField] private UILabel m_chaoBonusRingCount;

    [SerializeField] private UILabel m_itemBonusRingCount;

    [SerializeField] private UILabel m_goldStarCount;
    
    [SerializeField] private UILabel m_campaignScore;

    [SerializeField] private UILabel m_campaignRing;
    
    [SerializeField] private GameObject m_campaignScoreObject;

    [SerializeField] private GameObject m_campaignRingObject;

    /// <summary>
    /// Digit sprites run from the units digit upward, so index 0 holds the rightmost digit.
    /// </summary>
    [SerializeField] private UISprite[] m_finalScore;

    /// <summary>
    /// One sprite per thousands separator: entry i is enabled only when the number has more than 3
    /// × (i + 1) digits.
    /// </summary>
    [SerializeField] private UISprite[] m_finalScoreComma;

    [SerializeField] private UISprite[] m_finalRing;

    [SerializeField] private UISprite[] m_finalRingComma;

    /// <summary>
    /// Called on enable.
    /// </summary>
    void OnEnable()
    {
        // Restarted on every enable, so the panel re-reads the trackers each time it is shown.
        StartCoroutine(DoInitialise());
    }

    private IEnumerator DoInitialise()
    {
        SetAdditionScoreData();
        SetAdditionRingData();

        // The cast truncates the fractional part, so 1234.9 travelled shows as 1234.
        int distance = (int)(ScoreTracker.SonicDistanceTravelled);
        m_distance.text = LanguageUtils.FormatNumber(distance);

        // Entries are indexed by ScoreTracker.Score values cast to int, and each float entry below
        // is truncated toward zero when cast to long.
        float[] scoreBreakdown = ScoreTracker.ScoreBreakDown;
        long distScore = (long)scoreBreakdown[(int)ScoreTracker.Score.Distance];
        m_distScore.text = LanguageUtils.FormatNumber(distScore);

        long goldPerlCount = RingStorage.GetGoldPerlCount;
        m_goldPerlCount.text = LanguageUtils.FormatNumber(goldPerlCount);
        long silverPerlCount = RingStorage.GetSilverPerlCount;
        m_silverPerlCount.text = LanguageUtils.FormatNumber(silverPerlCount);
        long copperPerlCount = RingStorage.GetCopperPerlCount;
        m_copperPerlCount.text = LanguageUtils.FormatNumber(copperPerlCount);
        long perlScore = (long)scoreBreakdown[(int)ScoreTracker.Score.Material];
        m_perlScore.text = LanguageUtils.FormatNumber(perlScore);

        long enemyCount = PlayRatingScore.DestroyEnemy;
        m_enemyCount.text = LanguageUtils.FormatNumber(enemyCount);
        long enemyScore = (long)scoreBreakdown[(int)ScoreTracker.Score.Enemy];
        m_enemyScore.text = LanguageUtils.FormatNumber(enemyScore);

        long itemScore = (long)scoreBreakdown[(int)ScoreTracker.Score.Item];
        m_itemScore.text = LanguageUtils.FormatNumber(itemScore);
        
        long ringBonusScore = (long)scoreBreakdown[(int)ScoreTracker.Score.Ring];
        m_ringBonusScore.text = LanguageUtils.FormatNumber(ringBonusScore);

        // The shown bonus is the stored chara entry plus the chara share of the current score. For
        // example, an entry of 300, CurrentScoreView of 10000 and a chara ScoreBonus of 0.05 give
        // 300 + 500 = 800, truncated after the sum.
        long charaBonusScore = (long)(scoreBreakdown[(int)ScoreTracker.Score.Chara] + ScoreTracker.CurrentScoreView * PowerUps.GetParameter(PowerUps.Type.ScoreBonus, PowerUps.Source.Chara));
        m_charaBonusScore.text = LanguageUtils.FormatNumber(charaBonusScore);

        long chaoBonusScore = (long)(scoreBreakdown[(int)ScoreTracker.Score.Chao] + ScoreTracker.CurrentScoreView * PowerUps.GetParameter(PowerUps.Type.ScoreBonus, PowerUps.Source.Chao));
        m_chaoBonusScore.text = LanguageUtils.FormatNumber(chaoBonusScore);

        // A flat addition plus the extra a multiplier above 1 adds to the unbonused score. For
        // example, NonBonusFinalScore 10000, BonusCoefScore 1.5 and BonusAddScore 200 give 200 +
        // 5000 = 5200. A coefficient of exactly 1.0 leaves only the flat part, and each term is
        // truncated separately.
        long mileageScore = (long)PowerUps.BonusAddScore + (long)(ScoreTracker.NonBonusFinalScore * (PowerUps.BonusCoefScore - 1.0f));
        m_milageScore.text = LanguageUtils.FormatNumber(mileageScore);

        /* リング */
        int[] ringbreakdown = RingStorage.GetBankedRingBreakdown();

        int fieldBankedRings = ringbreakdown[(int)RingStorage.Type.Field];
        m_fieldRingCount.text = LanguageUtils.FormatNumber(fieldBankedRings);

        // The chara, chao and item ring rows must use this unscaled run count, so they are
        // computed before rings is overwritten below.
        int rings = RingStorage.RunRings;
        long charaBonusRing = (long)(rings * PowerUps.GetParameter(PowerUps.Type.RingBonus, PowerUps.Source.Chara) + ringbreakdown[(int)RingStorage.Type.CharaBonus]);
        m_charaBonusRingCount.text = LanguageUtils.FormatNumber(charaBonusRing);

        long chaoBonusRing = (long)(rings * PowerUps.GetParameter(PowerUps.Type.RingBonus, PowerUps.Source.Chao) + ringbreakdown[(int)RingStorage.Type.ChaoBonus]);
        m_chaoBonusRingCount.text = LanguageUtils.FormatNumber(chaoBonusRing);

        long itemBonusRing = (long)(rings * PowerUps.GetParameter(PowerUps.Type.RingBonus, PowerUps.Source.Item));
        m_itemBonusRingCount.text = LanguageUtils.FormatNumber(itemBonusRing);

        // Scales the run rings by 1 plus the total RingBonus plus the player's chao ring bonus.
        // For example, 100 rings with 0.2 and 0.1 become 130, truncated to int, and only the
        // mileage ring row uses this scaled count.
        rings = (int)((float)rings * (1.0f + PowerUps.GetParameter(PowerUps.Type.RingBonus) + ServerInterface.PlayerState.GetChaoRingBonus()));

        // Continuing that example, 130 rings with BonusCoefRing 1.5 and BonusAddRing 10 give 10 +
        // 65 = 75.
        long milageRing = (long)PowerUps.BonusAddRing + (long)(rings * (PowerUps.BonusCoefRing - 1.0f));
        m_milageRingCount.text = LanguageUtils.FormatNumber(milageRing);

        m_highScore.text = LanguageUtils.FormatNumber(ScoreTracker.HighScore);

        /* ゴールドスターコレクション */
        m_goldStarCount.text = LanguageUtils.FormatNumber(ScoreTracker.GoldStarCount);

        /* スコア表示 */
        float finalScore = ScoreTracker.FinalScore;
            
        // The float final score is truncated to int before it is split into digit sprites.
        int currentFinalScoreToShow = (int)finalScore;

        SetFinalScoreSprite(currentFinalScoreToShow);

        /* リング表示 */
        int currentFinalRingToShow = RingStorage.FinalRings;

        SetFinalRingSprite(currentFinalRingToShow);

        /* GuiTriggerのっとりフェイクウェイト */
        yield return null;

        // The parent must carry a GuiTrigger. After one frame, the coroutine waits each frame
        // until that trigger's transition ends.
        GuiTrigger trigger = transform.parent.GetComponent<GuiTrigger>();

        while (trigger.Transition)
        {
            yield return null;
        }
    }

    private void Update()
    {
        GuiTrigger trigger = transform.parent.GetComponent<GuiTrigger>();

        if (trigger.Transition)
        {
            return;
        }
    }

    /// <summary>
    /// Turns the number's decimal string into digit sprites. For example, 12345 sets sprite 0 to
    /// '5' through sprite 4 to '1' and disables the rest, while comma 0 is enabled (5 &gt; 3) and
    /// comma 1 is disabled (5 is not &gt; 6). If the number has more digits than there are sprites,
    /// the leading digits get no sprite.
    /// </summary>
    private void SetFinalScoreSprite(int score)
    {
        string scoreString = score.ToString();
        int length = scoreString.Length;

        for (int i = 0; i < m_finalScore.Length; i++)
        {
            if (length > i)
            {
                m_finalScore[i].enabled = true;
                // length - 1 - i reads the string from its right end, matching the units-first
                // order of the sprite array.
                m_finalScore[i].spriteName = FINAL_SCORE_SPRITE_NAME + scoreString[length - 1 - i];
            }
            else
            {
                m_finalScore[i].enabled = false;
            }
        }

        int symbolDigit = 3;
        for (int i = 0; i < m_finalScoreComma.Length; i++)
        {
            if (length > symbolDigit * (i + 1))
            {
                m_finalScoreComma[i].enabled = true;
            }
            else
            {
                m_finalScoreComma[i].enabled = false;
            }
        }
    }

    /// <summary>
    /// Same digit and separator logic as the score version, applied to the ring sprite arrays with
    /// the same sprite name prefix.
    /// </summary>
    private void SetFinalRingSprite(int count)
    {
        string countString = count.ToString();
        int length = countString.Length;

        for (int i = 0; i < m_finalRing.Length; i++)
        {
            if (length > i)
            {
                m_finalRing[i].enabled = true;
                m_finalRing[i].spriteName = FINAL_SCORE_SPRITE_NAME + countString[length - 1 - i];
            }
            else
            {
                m_finalRing[i].enabled = false;
            }
        }

        // シンボル数
        int symbolDigit = 3;
        for (int i = 0; i < m_finalRingComma.Length; i++)
        {
            if (length > symbolDigit * (i + 1))
            {
                m_finalRingComma[i].enabled = true;
            }
            else
            {
                m_finalRingComma[i].enabled = false;
            }
        }
    }

    /// <summary>
    /// スコア加算情報割り当て
    /// </summary>
    /// <returns>加算倍率</returns>
    private float SetAdditionScoreData()
    {
        // Stays 1.0, and the banner is left untouched, when no campaign score object is assigned.
        float multiplicand = 1.0f;

        if (m_campaignScoreObject != null)
        {
            multiplicand = PowerUps.BonusCoefScore;

            // The test is strictly greater than 1, so a coefficient of exactly 1.0 hides the
            // banner.
            if (1.0f < multiplicand)
            {
                if (m_campaignScore != null)
                {
                    string format = LanguageStrings.First.GetString("MILEAGE_BONUS");

                    // The localised format receives an empty string as its first argument and the
                    // multiplier as its second.
                    format = string.Format(format, string.Empty, multiplicand);
                    m_campaignScore.text = format;
                }
                m_campaignScoreObject.SetActive(true);
            }
            else
            {
                m_campaignScoreObject.SetActive(false);
            }
        }

        return multiplicand;
    }

    /// <summary>
    /// リング加算情報割り当て
    /// </summary>
    /// <returns>加算倍率</returns>
    private float SetAdditionRingData()
    {
        float multiplicand = 1.0f;

        if (m_campaignRingObject != null)
        {
            // The ring multiplier is the product of both coefficients: 1.5 × 2.0 = 3.0 shows the
            // banner, while 1.0 × 1.0 hides it.
            multiplicand = PowerUps.BonusCoefRing * PowerUps.CampaignCoefRing;

            if (1.0f < multiplicand)
            {
                if (m_campaignRing != null)
                {
                    string format = LanguageStrings.First.GetString("MILEAGE_BONUS");

                    format = string.Format(format, string.Empty, multiplicand);
                    m_campaignRing.text = format;
                }
                m_campaignRingObject.SetActive(true);
            }
            else
            {
                m_campaignRingObject.SetActive(false);
            }
        }

        return multiplicand;
    }
}
