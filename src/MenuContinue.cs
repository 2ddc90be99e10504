/*
 * Drives the continue prompt after a run. On enable it draws the score and ring counts as digit
 * sprites, shows the continue cost and the red star ring balance, and starts listening for the
 * server's continue answer. Continue either opens the not-enough dialog or sends a ServerContinue
 * event; quit sends a cancel event, and both block the buttons. Listening stops when the object is
 * disabled.
 */
using UnityEngine;

public class MenuContinue : MonoBehaviour
{
    /// <summary>
    /// A sprite name is this prefix plus one digit character, for example fig_score_7.
    /// </summary>
    private const string SCORE_SPRITE_NAME = "fig_score_";

    /// <summary>
    /// Each digit array runs from the ones digit upward, and each comma array holds one separator
    /// for every three digits.
    /// </summary>
    [SerializeField] private UISprite[]  m_Score;
    [SerializeField] private UISprite[]  m_ScoreComma;
    [SerializeField] private UISprite[]  m_Ring;
    [SerializeField] private UISprite[]  m_RingComma;
    [SerializeField] private UISprite[]  m_FloatRing;
    [SerializeField] private UISprite[]  m_FloatRingComma;
    [SerializeField] private UILabel     m_RSRCount;
    [SerializeField] private UILabel     m_ContinueCost;
    [SerializeField] private GuiButtonBlocker m_ContinueButtonBlocker = null;
    [SerializeField] private GuiButtonBlocker m_QuitButtonBlocker = null;
	
	private void OnEnable()
    {
        SetScoreSprite((int)ScoreTracker.CurrentScoreView);
        SetRingSprite(RingStorage.RunBankedRingsView);
        SetFloatRingSprite(RingStorage.HandedOutRingsPrevView);

        // Trigger_Continue reads the cost again, so the check uses the value at the moment of the
        // tap.
        ServerContinueCost continueCost = ServerInterface.ContinueCostState.GetContinueCost(ServerContinueCost.Type.SURFACE_RINGS);
        m_ContinueCost.text = LanguageUtils.FormatNumber( continueCost.numItem );
        m_RSRCount.text     = LanguageUtils.FormatNumber( RingStorage.TotalStarRings );

        // Registered on each enable and removed on disable, so only the showing screen handles the
        // answer.
        EventDispatch.RegisterInterest("ServerContinue_Succeeded", this);
        EventDispatch.RegisterInterest("ServerContinue_Failed", this);

        // Unblocked each time the screen shows, which clears any block left from an earlier
        // continue or quit.
        m_ContinueButtonBlocker.Blocked = false;
        m_QuitButtonBlocker.Blocked = false;
    }

    private void OnDisable()
    {
        EventDispatch.UnregisterInterest("ServerContinue_Succeeded", this);
        EventDispatch.UnregisterInterest("ServerContinue_Failed", this);
    }

    private void Trigger_Continue(GameObject callObject)
    {
        ServerContinueCost continueCost = ServerInterface.ContinueCostState.GetContinueCost(ServerContinueCost.Type.SURFACE_RINGS);

        // ok?
        if( continueCost.numItem > RingStorage.TotalStarRings )
        {
            // A cost above the balance opens the not-enough dialog for the continue group and
            // sends nothing to the server; a cost equal to the balance is enough.
            StoreContent.StoreEntry entry = new StoreContent.StoreEntry(StoreContent.emGroup.Continue);
            StorePurchases.DisplayNotEnoughDialog(entry);
        }
        else
        {
            // Both buttons stay blocked until the screen is shown again or the server refuses the
            // continue, which stops a second continue or a quit while the request is pending.
            EventDispatch.GenerateEvent("ServerContinue", GameOverState.Instance.NumContinuesUsed());
            m_ContinueButtonBlocker.Blocked = true;
            m_QuitButtonBlocker.Blocked = true;
        }
    }

    private void Trigger_Quit(GameObject callObject)
    {

        // Quit blocks both buttons in the same way and relies on the cancel event to move on.
        EventDispatch.GenerateEvent("OnContinueGameCancel" );
        m_ContinueButtonBlocker.Blocked = true;
        m_QuitButtonBlocker.Blocked = true;
    }

    void SetScoreSprite(int score)
    {
        // Example: 12345 gives n = 5. Sprite 0 shows 5, sprite 4 shows 1, and any sprites from
        // index 5 up are hidden.
        string scoreString = score.ToString();

        int n = scoreString.Length;

        for (int i = 0; i < m_Score.Length; ++i)
        {
            if (n > i)
            {
                m_Score[i].enabled = true;
                // Index i counts from the right, so scoreString[n - 1 - i] is the digit in the
                // 10^i place. If there are more digits than sprites, the highest digits are not
                // drawn.
                m_Score[i].spriteName = SCORE_SPRITE_NAME + scoreString[n - 1 - i];
            }
            else
            {
                m_Score[i].enabled = false;
            }
        }

        const int digitsPerComma = 3;
        for (int i = 0; i < m_ScoreComma.Length; ++i)
        {
            // Comma i shows only when more than 3 * (i + 1) digits exist: 12345 shows comma 0, and
            // 1234567 shows commas 0 and 1.
            if (n > digitsPerComma * (i+1))
            {
                m_ScoreComma[i].enabled = true;
            }
            else
            {
                 m_ScoreComma[i].enabled = false;
            }
        }
    }

    /// <summary>
    /// Uses the same digit and comma layout as SetScoreSprite, applied to the run's banked rings.
    /// </summary>
    void SetRingSprite(int count)
    {
        string countString = count.ToString();

        int n = countString.Length;

        for (int i = 0; i < m_Ring.Length; ++i)
        {
            if (n > i)
            {
                m_Ring[i].enabled = true;
                m_Ring[i].spriteName = SCORE_SPRITE_NAME + countString[n - 1 - i];
            }
            else
            {
                m_Ring[i].enabled = false;
            }
        }

        const int digitsPerComma = 3;
        for (int i = 0; i < m_RingComma.Length; ++i)
        {
            if (n > digitsPerComma * (i + 1))
            {
                m_RingComma[i].enabled = true;
            }
            else
            {
                m_RingComma[i].enabled = false;
            }
        }
     }

    /// <summary>
    /// Uses the same layout again, for the rings handed out in the previous view.
    /// </summary>
    void SetFloatRingSprite(int count)
    {
        string countString = count.ToString();

        int n = countString.Length;

        for (int i = 0; i < m_FloatRing.Length; ++i)
        {
            if (n > i)
            {
                m_FloatRing[i].enabled = true;
                m_FloatRing[i].spriteName = SCORE_SPRITE_NAME + countString[n - 1 - i];
            }
            else
            {
                m_FloatRing[i].enabled = false;
            }
        }

        const int digitsPerComma = 3;
        for (int i = 0; i < m_FloatRingComma.Length; ++i)
        {
            if (n > digitsPerComma * (i + 1))
            {
                m_FloatRingComma[i].enabled = true;
            }
            else
            {
                m_FloatRingComma[i].enabled = false;
            }
        }
    }

    /// <summary>
    /// The game goes on only after the server confirms the continue; a refusal the screen answers
    /// unblocks both buttons so the player can retry or quit. For the other failures the error
    /// watcher sends the request again or resets the game.
    /// </summary>
    private void Event_ServerContinue_Succeeded(ServerPlayerState playerState)
    {
        EventDispatch.GenerateEvent("OnContinueGameOk");
    }

    private void Event_ServerContinue_Failed(ServerInterface.StatusCode statusCode)
    {
        if (!Belletra.NetBase.IsUnavailableFailed(statusCode))
        {
            m_ContinueButtonBlocker.Blocked = false;
            m_QuitButtonBlocker.Blocked = false;
        }
    }
}
