/*
 * Loads a downloadable texture by numeric ID and shows it on a UITexture. Back and Load follow the
 * same steps: unload the previous key through DLCManager, wait until DLCManager reports the cancel
 * done, then either leave for the main screen or start a load and return to the standby page.
 * IsExecuting stays true from the click until a download callback clears it, and standby shows a
 * loading label in the meantime.
 */
using UnityEngine;
using Belletra;
using System.Text.RegularExpressions;

public class TestBoot_TestTexture : TestBoot_TestBase
{
	[ SerializeField ]
	private UITexture mUITexture;

	private string mText;
	private string mKey;
	private bool mIsExit;
	private System.Action mOnGUI;

    public TestBoot_TestTexture()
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
        IsExecuting = false;

		// Every enable starts clean: no key to unload, the standby page, and the texture hidden.
		mText = "0";
		mKey = string.Empty;
		mIsExit = false;
		mOnGUI = OnGUI_Standby;
		mUITexture.gameObject.SetActive( false );
	}

    private void OnDisable()
    {
		mUITexture.gameObject.SetActive( false );
	}

    private void OnDestroy()
    {
    }

	private void OnGUI()
	{
		if ( mOnGUI != null )
		{
			mOnGUI();
		}
	}

	private void OnGUI_Standby()
	{
		if ( ! IsExecuting )
		{
			if ( CustomGUI.Button( ButtonRect( 0, 1 ), "Back" ) )
			{
				mUITexture.mainTexture = null;
				mUITexture.gameObject.SetActive( false );

				mIsExit = true;
				IsExecuting = true;
				mOnGUI = OnGUI_UnloadTexture;
			}

			if ( CustomGUI.Button( ButtonRect( 1, 1 ), "Load" ) )
			{
				mUITexture.mainTexture = null;
				mUITexture.gameObject.SetActive( false );

				IsExecuting = true;
				mOnGUI = OnGUI_UnloadTexture;
			}

			if ( string.Empty != mKey )
			{
				string path = Env.MakeFileURL( mKey, true );
				CustomGUI.Label( TextRect( 0, 2 ), "Path:" + path );
			}

			CustomGUI.Label( TextRect( 0, 3 ), "ID:[YYXXXX:YY=Category,XXXX=Index]" );
			mText = CustomGUI.TextField( TextRect( 0, 4 ), mText );
			// Strips non-digits; an emptied field loads nothing.
			mText = Regex.Replace( mText, @"[^0-9]", "");
		
		} else {
			CustomGUI.Label( TextRect( 0, 1 ), "Now Loading..." );
		}
	}

	private void OnGUI_UnloadTexture()
	{
		if ( string.Empty != mKey )
		{
			DLCManager.Instance.UnloadWithCancel( mKey );
		}
		
		mOnGUI = OnGUI_LoadTexture;
	}

	private void OnGUI_LoadTexture()
	{
		// Polled on each OnGUI call until the cancel completes; nothing moves on before then.
		if ( ! DLCManager.Instance.IsCanceled() )
		{
			return;
		}

		if ( mIsExit )
		{
			EventDispatch.GenerateEvent( TestBootState.TransitionFlowEventName, TestBootState.emFlow.Texture, TestBootState.emFlow.Main );
			return;
		}

		int id;
		// Fails for values past int range, such as 99999999999, and returns to standby. A leading
		// zero is dropped, so 010023 loads ID 10023.
		if ( ! int.TryParse( mText, out id ) )
		{
			IsExecuting = false;
			mOnGUI = OnGUI_Standby;
			return;
		}

		mKey = DLCManager.Instance.Load( id, DidDownloadSuccess, DidDownloadFailure );
		mOnGUI = OnGUI_Standby;
	}

	private void DidDownloadSuccess( Belletra.AssetBundleResult result )
	{
		mUITexture.mainTexture = result.Texture;
		// The scale is half the pixel size: a 512 by 256 texture gets scale 256, 128.
		mUITexture.transform.localScale = new Vector3( result.Texture.width / 2f, result.Texture.height / 2f, 0f );
		mUITexture.gameObject.SetActive( true ); 

        IsExecuting = false;
    }

    private void DidDownloadFailure( Belletra.AssetBundleResult result )
    {
        IsExecuting = false;
    }
}
