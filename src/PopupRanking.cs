/*
 * Shows one leaderboard entry with an animated score count-up. SetContent copies a
 * ServerLeaderboardEntry into a stacked entry and, one frame later, UpdateInfoFromId fills name,
 * rank, reward message and user image, zeroes the shown score and installs Update_ScoreCount as
 * the per-frame updater. Update then advances a timer by IndependantTimeDelta.Delta, turns it into
 * a 0 to 1 fraction through the optional curve and feeds it to the updater, which raises the
 * displayed score, plays tick sounds and, on reaching the full score, reveals the OK button and
 * message and detaches itself.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Belletra;

public class PopupRanking : PopupBase
{
    #region ▼Private Types
    /// <summary>
    /// Receives the curve-shaped progress fraction; a true result means the count has finished.
    /// </summary>
    private delegate bool UpdateDelegate(float currentScoreFraction);
    #endregion

    #region ▼Inspector
    // ユーザー情報
    [SerializeField]
    private UITexture m_userImage;
    [SerializeField]
    private UISysFontSetting m_name; // ReplaceUILabel

    [SerializeField]
    private UILabel m_message;

    [SerializeField]
    private NumImage m_scoreImage;

    [SerializeField]
    private UILabel m_rankText;
    [SerializeField]
    private UISprite m_rankSprite;

    [SerializeField]
    private AudioClip m_audioCountingScore;
    [SerializeField]
    private AudioClip m_audioDecisionScore;

    [SerializeField]
    private float m_scoreCountTime = 1.0f;

    [SerializeField]
    private AnimationCurve m_scoreCountCurve;
    #endregion

    #region ▼Private variables
    /// <summary>
    /// Seconds per counting tick, so a count lasting m_scoreCountTime seconds yields
    /// m_scoreCountTime / 0.1 ticks, ten for the default 1.0.
    /// </summary>
    private const float m_countingAudioTickRate = 0.1f;
    private float m_scoreCountVolume = 1.0f;

    private float m_currentCountTime = 1.0f;
    private float m_maxCountTime = 1.0f;

    private int m_score = 0;
    private UpdateDelegate m_update = null;
    private AnimationCurve m_animationCurve = null;
    /// <summary>
    /// Fraction from the previous frame, compared with the current one to decide whether a tick
    /// sound is due.
    /// </summary>
    private float m_previousScoreFraction = 0;

    private const int ContentPoolSize = 10;

    private Stack<Content> m_stackedContent = new Stack<Content>(ContentPoolSize);
    private Content[] m_contentPool = null;
    #endregion


    // コンストラクタ ============================================================
    public PopupRanking()
    {
    }

    void Update()
    {
        float currentScoreFraction = 1.0f;
        if (m_update != null) {
            m_currentCountTime += IndependantTimeDelta.Delta;
            // The raw fraction is capped at 1.0 before the curve; a zero count time also caps to
            // 1.0, so such a count finishes on its first frame.
            currentScoreFraction = Mathf.Min(m_currentCountTime / m_maxCountTime, 1.0f);
            if (m_animationCurve != null) {
                currentScoreFraction = m_animationCurve.Evaluate(currentScoreFraction);
            }
            // The updater detaches itself through SetUpdater when done, so its return value is not
            // needed here.
            if (!m_update(currentScoreFraction)) {
            }
        }
        m_previousScoreFraction = currentScoreFraction;
    }

    #region ▼Interface
    /// <summary>顔画像を登録</summary>
    public void SetUserImage(Texture tex)
    {
        if (m_userImage != null) {
            bool state = false; // テクスチャ有無で状態を変える

            if (tex != null) {
                m_userImage.mainTexture = tex;
                state = true;
            }
            else state = false;

            m_userImage.active = state;
        }
    }

    /// <summary>ユーザー名を登録</summary>
    public void SetName(string text)
    {
        if (m_name != null) {
            if (text != string.Empty) {
                m_name.text = text;
                m_name.active = true;
            }
            else {
                m_name.active = false;
            }
        }
    }

    /// <summary>メッセージを登録</summary>
    public void SetMessage(string message)
    {
        if (m_message != null) {
            if (message != string.Empty) {
                m_message.text = message;
                SetMessageVisible(true);
            }
            else {
                SetMessageVisible(false);
            }
        }
    }

    /// <summary>メッセージの有無を登録</summary>
    public void SetMessageVisible(bool visible)
    {
        m_message.active = visible;
    }

    /// <summary>スコアの画像を登録</summary>
    public void SetScore(int score)
    {
        if (m_scoreImage != null) {
            m_scoreImage.Num = score;
            m_scoreImage.enabled = true;
        }
    }

    /// <summary>ランキングのテキストを登録</summary>
    public void SetRank(int rank)
    {
        if (m_rankText != null) {
            string text = LanguageStrings.First.GetString("WEEKLYRANK");
            // The localized "WEEKLYRANK" text is used as a format string with the rank as argument
            // {0}.
            text = string.Format(text, rank);
            m_rankText.text = text;
            m_rankText.enabled = true;
        }

        if (m_rankSprite != null) {
            // Ranks 1 to 3 get a matching icon sprite; any other rank, zero included, hides the
            // sprite.
            switch(rank)
            {
                case 1:
                    m_rankSprite.spriteName = "icon_rank_1";
                    m_rankSprite.enabled = true;
                    break;
                case 2:
                    m_rankSprite.spriteName = "icon_rank_2";
                    m_rankSprite.enabled = true;
                    break;
                case 3:
                    m_rankSprite.spriteName = "icon_rank_3";
                    m_rankSprite.enabled = true;
                    break;

                default:
                    m_rankSprite.enabled = false;
                    break;
            }
        }
    }

    // Appendメソッド群
    // 注記・ロードを待って表示されるシステムなので、全ての値がそろった時点で
    // 「登録した順序」に「表示する」操作をする事で正常な順序での表示を保証する
    public void SetContent(ServerLeaderboardEntry leaderboardEntry)
    {
        Content content = new Content();
        content.m_hspId = leaderboardEntry.m_hspId;
        content.m_name = leaderboardEntry.m_name;
        content.m_url = leaderboardEntry.m_url;
        // The entry's grade becomes the displayed rank, and the rank incentive item id and count
        // feed the reward message.
        content.m_rank = leaderboardEntry.m_grade;
        content.m_score = leaderboardEntry.m_score;
        content.m_itemId = leaderboardEntry.m_rankIncentiveItemId;
        content.m_itemNum = leaderboardEntry.m_rankIncentiveItemNum;
        content.m_active = true;

        // Only the top of the stack is read, so the newest pushed entry is the one displayed.
        m_stackedContent.Push(content);

        StartCoroutine(StartPendingActivation());
    }
    #endregion

    #region ▼Private
    private void SetUpdater(UpdateDelegate updater, float maxCount, AnimationCurve curve)
    {
        m_update = updater;
        m_maxCountTime = maxCount;
        m_animationCurve = curve;
        m_currentCountTime = 0;
        m_previousScoreFraction = 0;
    }

    private IEnumerator StartPendingActivation()
    {
        // The one-frame wait lets all entries pushed this frame land before the top one is read;
        // on an inactive object nothing is displayed.
        yield return null;

        if (this.gameObject.active) {
            Content topEntry = m_stackedContent.Peek();
            UpdateInfoFromId(topEntry.m_hspId, topEntry.m_name, topEntry.m_url, topEntry.m_rank, topEntry.m_score, topEntry.m_itemId, topEntry.m_itemNum);
        }
    }

    private void UpdateInfoFromId(string hspId, string name, string url, int rank, int score, int itemId, int itemNum)
    {
        SetName(name);
        SetRank(rank);
        // The shown score starts at zero and the real score is kept in m_score as the count-up
        // target.
        SetScore(0);
        m_score = score;

        string itemName = DataMediator.GetNameById(itemId);
        string text = LanguageStrings.First.GetString("WEEKLYRANK_GET");
        text = string.Format(text, itemName, itemNum);
        // The reward message is filled now but stays hidden until ScoreCount reaches the end.
        SetMessage(text);
        SetMessageVisible(false);

        // The default texture is shown first, then replaced by the user's image whenever the load
        // callback runs.
        Texture2D userImage = PlayerImageManager.Instance.DefaultTexture;
        if (userImage != null) {
            SetUserImage(userImage);
        }
        PlayerImageManager.Instance.Load(hspId, url,
            delegate(string loadedUrl, Texture2D loadedTex)
            {
                SetUserImage(loadedTex);
            }
        );

        VisibleOkButton = false;

        // Starting the counter also resets the timer and previous fraction, so a later entry
        // restarts the count from zero.
        SetUpdater(Update_ScoreCount, m_scoreCountTime, m_scoreCountCurve);
    }

    /// <summary>
    /// スコア表示のアップデータ
    /// </summary>
    /// <param name="currentScoreFraction">経過時間の進捗値 0～1</param>
    /// <returns>Trueならアップデータ関数を解除する</returns>
    private bool Update_ScoreCount(float currentScoreFraction)
    {
        bool result = ScoreCount(currentScoreFraction);

        // Detaching resets m_maxCountTime and m_previousScoreFraction to zero before the tick
        // check below, so both tick counts come out zero and the final frame plays only the
        // decision sound.
        if (result) {
            SetUpdater(null, 0, null);
            Audio.PlayClip(m_audioDecisionScore, false);
        }


        // 前の音を増やす関数の現在の値と、次に増やす値を取得する
        float previousAudioCount = Mathf.Floor(m_previousScoreFraction * (m_maxCountTime / m_countingAudioTickRate));
        // Example with a 1.0 s count: moving from fraction 0.28 to 0.31 gives floor(2.8) = 2 and
        // floor(3.1) = 3, so one tick sound plays.
        float currentAudioCount = Mathf.Floor(currentScoreFraction * (m_maxCountTime / m_countingAudioTickRate));

        // 現在の音数と、次に増やす音数を比較し、値が変わった時のみ
        //  新しい値がボリューム0ではないなら、音を再生開始する
        if (currentAudioCount != previousAudioCount)
        {
            if (m_scoreCountVolume > 0.0f)
            {
                Audio.PlayClip(m_audioCountingScore, false, 1.0f, m_scoreCountVolume);
            }
        }

        // 音のボリュームを1秒経過後、最大値で落ち着くよう制御する
        m_scoreCountVolume = Mathf.Min(m_scoreCountVolume + IndependantTimeDelta.Delta, 1.0f);

        return result;
    }

   private bool ScoreCount(float currentScoreFraction)
    {
        bool result = false;
        // Example: a fraction of 0.5 with a score of 12345 shows 6172; the clamp keeps a curve
        // that overshoots 1.0 from showing more than the real score.
        int score = (int)(currentScoreFraction * m_score);
        if (score > m_score) {
            score = m_score;
        }
        SetScore(score);
        // The count ends only once the fraction after the curve reaches 1.0, so the curve's value
        // at the end decides when it stops.
        if (currentScoreFraction >= 1.0f) {
            result = true;

            // カウント終了後、スコアのカウント・周知作業完了後の表示物を反映する
            VisibleOkButton = true;
            SetMessageVisible(true);

        }
        return result;
    }
    #endregion

    #region ▼TypeDefinition
    private class Content
    {
        public bool m_active = false;

        // ユーザー識別ID(HSPID)
        public string m_hspId = string.Empty;
        // ユーザーネーム
        public string m_name = string.Empty;
        // ユーザー画像URL
        public string m_url = string.Empty;
        // 順位
        public int m_rank = 0;
        // スコア
        public int m_score = 0;
        // ID
        public int m_itemId = 0;
        // 数量
        public int m_itemNum = 0;
    }
    #endregion
}
