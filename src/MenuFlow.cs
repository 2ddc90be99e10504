/*
 * Picks which menu to show next by walking a chain of checks held in the static delegate
 * s_checkFlow. MoveToNextMenu calls the current check over and over until one returns true with a
 * mode. A check that is passed swaps s_checkFlow for the next one, and this state lasts between
 * calls until ResetFlow starts again at IsLoggedIn. So once a step is passed, later calls do not
 * repeat it.
 */
using UnityEngine;

public class MenuFlow
{
    /// <summary>
    /// Returns true when retMode is final, and false when the caller should run the check that is
    /// now in s_checkFlow.
    /// </summary>
    private delegate bool CheckFlow(out Mode retMode);
    public enum Mode
    {
        Login,
        FirstStart,
        NoticeInfo,
        DailyReward,
        Leaderboards,
        Home,
        Landing
    }
    private static CheckFlow s_checkFlow = new CheckFlow(IsLoggedIn);
    /// <summary>
    /// Example: logged in, first start started, notices checked, first start and tutorial complete,
    /// spin cost 0. The first call returns DailyReward, the second Leaderboards, and every later
    /// call Home.
    /// </summary>
    public static Mode MoveToNextMenu()
    {
        Mode retMode = Mode.Home;

        if (s_checkFlow != null)
        {
            bool isLoop = true;
            do
            {
                isLoop = !s_checkFlow(out retMode);
            }
            while (isLoop);
        }

        return retMode;
    }

    public static void Restart()
    {
        // Force the Main Menu to appear when the main Menu level is loaded.
        MenuStack.MoveToLandingPage();
    }

    public static void ResetFlow()
    {
        s_checkFlow = new CheckFlow(IsLoggedIn);
    }

    private static bool IsLoggedIn(out Mode retMode)
    {
        retMode = Mode.Home;

        if (!SocialPlatform.IsLoggedIn)
        {
            retMode = Mode.Login;
            return true;
        }
        else
        {
            // Only a logged-in user moves past this step. While logged out, each call stays here
            // and returns Login.
            s_checkFlow = new CheckFlow(IsStartedMenuFirst);
            return false;
        }
    }

    private static bool IsStartedMenuFirst(out Mode retMode)
    {
        retMode = Mode.Home;

        // The chain moves on before the test, so a FirstStart result here is given only once.
        // Later calls go on to the notice check.
        s_checkFlow = new CheckFlow(IsAllCheckedNoticeInfo);
        if (!MenuFirstStart.IsStarted())
        {
            retMode = Mode.FirstStart;
            return true;
        }

        return false;
    }

    private static bool IsAllCheckedNoticeInfo(out Mode retMode)
    {
        retMode = Mode.Home;

        if (ServerInterface.NoticeInfo.IsAllChecked())
        {
            s_checkFlow = new CheckFlow(IsCompleteMenuFirst);
            return false;
        }
        else
        {
            retMode = Mode.NoticeInfo;
            return true;
        }
    }

    private static bool IsCompleteMenuFirst(out Mode retMode)
    {
        retMode = Mode.Home;

        if (MenuFirstStart.IsComplete())
        {
            bool isComplete = MenuTutorialSystem.Instance.IsComplete();
            if (!isComplete)
            {
                s_checkFlow = new CheckFlow(IsDefaultMenu);
            }
            else
            {
                // The free-spin and leaderboard steps are reached only after the tutorial is
                // complete. Otherwise the chain ends at Home.
                s_checkFlow = new CheckFlow(IsFreeSpinWheelOptions);
            }
        }
        else
        {
            retMode = Mode.FirstStart;
            return true;
        }

        return false;
    }

    private static bool IsFreeSpinWheelOptions(out Mode retMode)
    {
        retMode = Mode.Home;

        s_checkFlow = new CheckFlow(IsLeaderboard);

        if (ServerInterface.WheelOptions.m_spinCost == 0)
        {
            retMode = Mode.DailyReward;
            return true;
        }

        return false;
    }

    private static bool IsLeaderboard(out Mode retMode)
    {
        retMode = Mode.Leaderboards;
        // Leaderboards is shown once, and then the chain rests at IsDefaultMenu.
        s_checkFlow = new CheckFlow(IsDefaultMenu);
        return true;
    }

    private static bool IsDefaultMenu(out Mode retMode)
    {
        retMode = Mode.Home;
        return true;
    }
}
