/*
 * Main menu of the test boot. It draws a grid of buttons on every OnGUI call. Each transition
 * button raises OnTestBootNextFlow with Main as the flow to leave, so TestBootState hides this
 * screen and shows the chosen one. One button clears stored player data, and the last row shows
 * the device model.
 */
using System.Security.Cryptography;
using UnityEngine;
using Belletra;

public class TestBoot_TestMain : TestBoot_TestBase
{
    string mLineId = "<LINE_USER_ID>";
    string mHspId = "<HSP_ID>";
    string mLineAuth = "debugToken";

    public TestBoot_TestMain()
	{
	}

    //-------------------------------------------
    // [Monobehaviour]
    //-------------------------------------------
    private void Awake()
    {
    }

    private void OnEnable()
    {
        // Cleared on each enable, so the menu draws again after another screen hands control back.
        IsExecuting = false;
    }

    private void OnDisable()
    {
    }

    private void OnDestroy()
    {
    }

	private void OnGUI()
	{
		if ( IsExecuting )
		{
			return;
		}

		// The button row starts at 1 and is bumped to 2 before the first row, leaving row 1 empty.
		int row = 1;

		++row;

		// Row 2 holds three buttons in columns 0 to 2, row 3 holds two, and row 4 uses columns 0
		// and 2.
		if ( CustomGUI.Button( ButtonRect( 0, row ), "Go Game" ) )
		{
			EventDispatch.GenerateEvent( TestBootState.TransitionFlowEventName, TestBootState.emFlow.Main, TestBootState.emFlow.GoGame );
		}
		if ( CustomGUI.Button( ButtonRect( 1, row ), "Test Server" ) )
		{
			EventDispatch.GenerateEvent( TestBootState.TransitionFlowEventName, TestBootState.emFlow.Main, TestBootState.emFlow.Server );
		}
		if ( CustomGUI.Button( ButtonRect( 2, row ), "Test Texture" ) )
		{
			EventDispatch.GenerateEvent( TestBootState.TransitionFlowEventName, TestBootState.emFlow.Main, TestBootState.emFlow.Texture );
		}
		++row;

		if ( CustomGUI.Button( ButtonRect( 0, row ), "Test AssetBundle" ) )
		{
			EventDispatch.GenerateEvent( TestBootState.TransitionFlowEventName, TestBootState.emFlow.Main, TestBootState.emFlow.AssetBundle );
		}
		if ( CustomGUI.Button( ButtonRect( 1, row ), "Test Rsa" ) )
		{
			EventDispatch.GenerateEvent( TestBootState.TransitionFlowEventName, TestBootState.emFlow.Main, TestBootState.emFlow.Rsa );
		}
		++row;

		if ( CustomGUI.Button( ButtonRect( 0, row ), "Reset Player Data" ) )
		{
			PropertyStore.Clear();
		}

		if ( CustomGUI.Button( ButtonRect( 2, row ), "Test Purchase" ) )
		{
			EventDispatch.GenerateEvent( TestBootState.TransitionFlowEventName, TestBootState.emFlow.Main, TestBootState.emFlow.Purchase );
		}
		++row;

		// The label sits one row below the last buttons, at row 5, and at 800 px it is wider than
		// a button.
		CustomGUI.Label( new Rect( ButtonX(0), ButtonY(row), 800, 50 ), "deviceModel:[" + SystemInfo.deviceModel + "]" );
	}
}
