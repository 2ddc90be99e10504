using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuStack : MonoBehaviour
{
    private enum TransitionDirection
    {
        Forward,
        Backwards
    };

    /// <summary>
    /// Set in Start and cleared in OnNukingLevel; the static helpers other than ShowBackground
    /// dereference it unchecked, so they need a started MenuStack.
    /// </summary>
    private static MenuStack s_menuStack = null;

    /// <summary>
    /// Overrides the computed start page until cleared; Event_StartGameState clears it after use,
    /// but direct MoveToLandingPage calls do not.
    /// </summary>
    private static GuiTrigger s_requestedStartPage = null;

    [SerializeField]
    private GuiTrigger m_backgroundPage;

    [SerializeField]
    private GuiTrigger m_firstStartPage = null;

    [SerializeField]
    private GuiTrigger m_noticeInfoPage = null;

    [SerializeField]
    private GuiTrigger m_dailyRewardPage = null;

    [SerializeField]
    private GuiTrigger m_leaderboardsPage = null;

    [SerializeField]
    private GuiTrigger m_landingPage = null;

    [SerializeField]
    private GuiTrigger m_pausePage = null;

    [SerializeField]
    private GuiTrigger m_resultsPage = null;

    [SerializeField]
    private GuiTrigger m_homePage = null;

    [SerializeField]
    private GuiTrigger m_ringPurchasePage = null;

    [SerializeField]
    private GuiTrigger m_redStarRingPurchasePage = null;

    [SerializeField]
    private GuiTrigger m_energyPurchasePage = null;

    [SerializeField]
    private GuiTrigger m_chaoTokenExchangePage = null;

    [SerializeField]
    private GuiTrigger m_dailyMissionPage = null;

	/// <summary>
	/// Initial capacity only; the stack grows past it.
	/// </summary>
	private int m_menuCapacity = 5;

	/// <summary>
	/// The top is the visible page; ToArray lists it first.
	/// </summary>
	private Stack<GuiTrigger> m_menuStack;
	private GuiTrigger m_pendingPage;
    private bool m_replaceCurrentPage;
    private TransitionDirection m_transitionDirection;

    private MenuCamera m_menuCamera = null;

	/////////////////////////////////////////////////////////////
	// PUBLIC
	/////////////////////////////////////////////////////////////

    /*============================================================================*/
	/*!
	 By default this screen will be loaded at the end of a game/results screen.
	 Instead we can request a specific page for the next load.
	*/
	/*============================================================================*/
	public static GuiTrigger RequestPage
    {
        set { s_requestedStartPage = value; }
    }

    /*============================================================================*/
    /*!
    Show the main menu background.
    */
    /*============================================================================*/
    public static void ShowBackground()
    {
        if (s_menuStack != null)
        {
            GuiTrigger background = s_menuStack.m_backgroundPage;
            if (background != null)
                background.Show();
        }
    }

    /*============================================================================*/
    /*!
    Hide the main menu background.
    */
    /*============================================================================*/
    public static void HideBackground()
    {
        GuiTrigger background = s_menuStack.m_backgroundPage;
		if (background != null)
        {
            background.Hide();
        }
    }

    /*============================================================================*/
    /*!
    Move to the appropriate landing page, if so choose.
    */
    /*============================================================================*/
    public static void MoveToLandingPage()
    {
        if (GameResetMonitor.ErrorShown)
        {
            // ゲームリセット中はメニューの動きを止める
            return;
        }
        // Null means the flow wants a login instead of a page.
        GuiTrigger menuScreen = s_menuStack.GetDefaultPage(GameState.Mode.Menu);
        if(null == menuScreen)
        {
            MenuLoginManager.Instance.Show(MenuLoginManager.Mode.INIT);
        }
        else
        {
            // Only Home is diverted; the daily mission page gets Home as its mover's
            // ChangeTrigger.
            if(menuScreen == s_menuStack.m_homePage
                && MenuDailyMission.IsNoticeDailyMission())
            {
                menuScreen = s_menuStack.m_dailyMissionPage;
                MoveToPagePropertiesChanger pageMover = Utils.GetComponentInChildren<MoveToPagePropertiesChanger>(s_menuStack.m_dailyMissionPage.gameObject);
                pageMover.ChangeTrigger = s_menuStack.m_homePage;
            }
   
            MoveToPage(menuScreen, false);
        }
    }

    /*============================================================================*/
    /*!
    Move to the ring purchase page.
    */
    /*============================================================================*/
    public static void MoveToRingPurchasePage(bool replaceCurrent)
    {
        MoveToPage(s_menuStack.m_ringPurchasePage, replaceCurrent);
    }

	/*============================================================================*/
    /*!
    Move to the red star ring purchase page.
    */
    /*============================================================================*/
    public static void MoveToRedStarRingPurchasePage(bool replaceCurrent)
    {
        MoveToPage(s_menuStack.m_redStarRingPurchasePage, replaceCurrent);
    }

    /*============================================================================*/
    /*!
    Move to the energy purchase page.
    */
    /*============================================================================*/
    public static void MoveToEnergyPurchasePage(bool replaceCurrent)
    {
        MoveToPage(s_menuStack.m_energyPurchasePage, replaceCurrent);
    }

    public static void MoveToChaoTokenExchangePage(bool replaceCurrent)
    {
        MoveToPage(s_menuStack.m_chaoTokenExchangePage, replaceCurrent);
    }

	/*============================================================================*/
    /*!
    @brief Moves the current menu to the requested menu.

    The menu will slide to the given menu.

	@note This call is ignored if we are currently transitioning to another page,
		  even if it's in the opposite direction.

    @param menuPage The page to display.

    @param replaceCurrent replace the current page in the menu stack.

	@return bool true if the move...has started.
    */
    /*============================================================================*/
    public static bool MoveToPage(GuiTrigger menuPage, bool replaceCurrent)
    {
		return s_menuStack.MoveToPage(menuPage, false, replaceCurrent);
    }

	/*============================================================================*/
    /*!
    @brief Moves the current menu to the requested menu.

    The menu will slide to the given menu.  Optionally, the slide can be
    shown in reverse.

    @param menuPage The page to display.

    @param transitionPathInReverse If the slide should be shown in reverse.  For
                            example, moving to the previous page in the stack.

    @param replaceCurrentPage replace the current page in the menu stack.
    */	
	/*============================================================================*/
    public bool MoveToPage(GuiTrigger menuPage, bool transitionPathInReverse, bool replaceCurrentPage)
    {
        // If we are already transitioning to or from a page, ignore this call.
        if (m_pendingPage != null)
        {
            return false;
        }

        m_pendingPage = menuPage;
        m_replaceCurrentPage = replaceCurrentPage;
        m_transitionDirection = transitionPathInReverse ? TransitionDirection.Backwards : TransitionDirection.Forward;

        // ToArray lists the top first, so index 1 is the page under the top. Fewer than two pages
        // throws; Backwards makes ShowPage pop down to it instead of pushing.
        if(m_pendingPage == null)
        {
            //下のメニューを再表示するために使う
            m_pendingPage = m_menuStack.ToArray()[1];

            m_transitionDirection = TransitionDirection.Backwards;
        }
        if (m_menuStack.Count > 0)
        {
            // The outgoing page is hidden now; the coroutine waits for its transition before the
            // new page appears.
            GuiTrigger outgoingPage = m_menuStack.Peek();
            outgoingPage.Hide();
        }
        
        // m_pendingPage stays set until the new page is shown, which is what the guard above
        // checks.
        StartCoroutine(UpdatePageTransitions(m_transitionDirection, m_pendingPage.CharacterStandPoint));

		return true;
    }

    /*============================================================================*/
    /*!
    Close the menu system (e.g. when starting play).
    */
    /*============================================================================*/
    public static void CloseMenuSystem(bool loseBackground)
    {
		// If this is the initial state, there's nothing to do.
        if (s_menuStack.m_menuStack.Count == 0)
        {
            return;
        }
        
        GuiTrigger outgoingPage = s_menuStack.m_menuStack.Peek();
        outgoingPage.Hide();
        if (loseBackground)
        {
            HideBackground();
        }

        // With the stack empty, the next move has no outgoing page to hide or wait for.
        s_menuStack.m_menuStack.Clear();
    }

    private void OnNukingLevel()
    {
        // Clearing the statics leaves no stale MenuStack or requested page for the next level.
        s_requestedStartPage = null;
        s_menuStack = null;
    }

    private void Start()
    {
		s_menuStack = this;

		EventDispatch.RegisterInterest("DisableGameState", this);
		EventDispatch.RegisterInterest("StartGameState", this);
        // A page requested before this MenuStack started is discarded.
        s_requestedStartPage = null;
        m_pendingPage = null;
        m_menuStack = new Stack<GuiTrigger>(m_menuCapacity);
        m_transitionDirection = TransitionDirection.Forward;
        m_menuCamera = GetComponent<MenuCamera>();
		
		
    }

    // Get the initial menu page.  This depends upon the mode.
    private GuiTrigger GetDefaultPage(GameState.Mode forMode)
    {
        // Requested pages over-ride our calculated start page.
        if (s_requestedStartPage != null)
        {
            return s_requestedStartPage;
        }

        // Pause and results return before MenuFlow is consulted, so they never advance it.
        switch(forMode)
        {
            case(GameState.Mode.PauseMenu):
                return m_pausePage;

            case(GameState.Mode.ResultsMenu):
                return m_resultsPage;
        }

        // Each call advances MenuFlow, so call it only when the page will actually be shown.
        MenuFlow.Mode next = MenuFlow.MoveToNextMenu();
        switch(next)
        {
            case(MenuFlow.Mode.Login):
                {
                    return null;
                }

            case(MenuFlow.Mode.FirstStart):
                {
                    return m_firstStartPage;
                }
			
			case (MenuFlow.Mode.NoticeInfo):
				{
					return m_noticeInfoPage;
				}
            case(MenuFlow.Mode.DailyReward):
                {
                    return m_dailyRewardPage;
                }

            case(MenuFlow.Mode.Leaderboards):
                {
                    return m_leaderboardsPage;
                }

            case (MenuFlow.Mode.Home):
                {
                    return m_homePage;
                }

            default:
                return m_landingPage;
        }
    }

    // Bring up the incoming page.  It will be placed on top of our menu stack.
    private void ShowPage(GuiTrigger menuPage)
    {
        // Backwards pops everything above the target and does not push it again. Example:
        // top-first C, B, A moving to A gives index 2, two pops, A on top. A page not in the stack
        // leaves it unchanged.
        if (m_transitionDirection == TransitionDirection.Backwards)
        {
            GuiTrigger[] pageStack = m_menuStack.ToArray();
            int requestPageIndex = System.Array.IndexOf(pageStack, menuPage);
            for (int i = 0; i < requestPageIndex; i++)
            {
                m_menuStack.Pop();
            }
        }
        else
        {
            // Replacing on an empty stack throws, as Stack.Pop does.
            if (m_replaceCurrentPage)
            {
                m_menuStack.Pop();
            }
            
            m_menuStack.Push(menuPage);
        }
        
        // The background stands behind the pages that require it.
        if (menuPage.RequiresBackground)
        {
            ShowBackground();
        }
        else
        {
            HideBackground();
        }
        menuPage.Show();
    }
    
    private IEnumerator UpdatePageTransitions(TransitionDirection direction, Transform characterStandPoint)
    {
        // Wait until the old top page finishes hiding before changing the stack.
        yield return StartCoroutine(WaitForOutboundPageTransition());
        ShowPage(m_pendingPage);
        m_pendingPage = null;
    }
    
    private void DisplayMenuStack()
    {
    }

	private void Event_StartGameState(GameState.Mode nextState)
	{
		if (nextState == GameState.Mode.Game)
		{
			CloseMenuSystem(true);
		}
		else if (nextState == GameState.Mode.Menu)
		{
	        // Clears the request after use so it applies to one landing only.
	        MoveToLandingPage();
	        s_requestedStartPage = null;
		}
		else
		{
			// Pause and results map to their own pages; other modes go through MenuFlow.
			GuiTrigger defaultPage = GetDefaultPage(nextState);
			this.MoveToPage(defaultPage, false, false);
			s_requestedStartPage = null;
		}
	}

	private void Event_DisableGameState(GameState.Mode nextState)
	{
		CloseMenuSystem(true);
	}

    private IEnumerator WaitForOutboundPageTransition()
    {
        GuiTrigger outboundPage = null;
        // The outbound page is still the top until ShowPage runs.
        if (m_menuStack.Count > 0)
        {
            outboundPage = m_menuStack.Peek();
        }
        if (outboundPage != null)
        {
            // At least one frame passes even if the page is not transitioning.
            do
            {
                yield return null;
            }
            while (outboundPage.Transition);
        }
    }
    
}
