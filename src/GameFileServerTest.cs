/*
 * Debug MonoBehaviour that keeps editable test values for download requests and lays out paired
 * text fields and buttons on a grid. It shows the outcome of the last DLCManager load through a
 * log string. The download callbacks write mLoadedLog, and UpdateGUI then draws it as a label.
 */
using UnityEngine;
using Belletra;

public class GameFileServerTest : MonoBehaviour
{
	private string	mKey			= null;

	private string	mCharaIndex		= "1";
	private string	mCharaDecoId	= "230000";
	private string	mCarIndex		= "1";
	private string	mCarDecoId		= "200000";
	private string	mCourseIndex	= "1";
	
	private string	mMissionNameId	= "1";
	private string	mMissionPlaceId	= "1";
	private string	mMissionMapId	= "1";

	private string	mCharaSpNameIndex="1";

	private string	mGachaId		= "130000";

	private string	mEpId			= "100000";

	private string	mRaceItemId		= "619000";
	private string	mRaceItemDesId	= "619000";

	private string	mBattleTheme	= "0001";

	private string	mTreasureKey	= "140000";

	private string	mGachaPackImgIndex = "3000";

	private string	mCharaEventIconIndex = "1";

	private string	mCharaCutIn = "9";

 	private string 	mLoadedLog = string.Empty;
    
    public GameFileServerTest()
    {
    }
	
	private Rect ButtonRect( int x, int y )
	{
		// Cells are 200 pixels apart horizontally and 60 vertically. ButtonRect(1, 2) is (250,
		// 170, 90, 50), and EditRect for the same cell starts 100 pixels further right, so the
		// field sits beside its button.
		return new Rect( 50 + x * 200, 50 + y * 60, 90, 50 );
	}

	private Rect EditRect( int x, int y )
	{
		return new Rect( 150 + x * 200, 50 + y * 60, 70, 50 );
	}
	
	private void Awake()
	{
	}

	private void Update()
	{
	}

	private void UpdateGUI()
	{
		bool isRequest = false;
		int loadType = -1;

		if( isRequest && loadType != -1 ) {
			mLoadedLog = string.Empty;
			mKey = DLCManager.Instance.Load( loadType, DownloadSuccess, DownloadFailure );
		}
		
		GUI.skin.label.alignment = TextAnchor.UpperLeft;		
		CustomGUI.Label( new Rect( 100, 550, 800, 100 ), "LoadedLog : " + mLoadedLog );
	}

	private void DownloadSuccess( AssetBundleResult result )
	{
		mLoadedLog = "SUCCESS : " + result.Path;

		Texture2D tex = result.Texture;
		if( null == tex ) {
			return;
		}
	}
	
	private void DownloadFailure( AssetBundleResult result  )
	{
		mLoadedLog = "ERROR : " + result.Error;
	}
	
	private bool Test( int x, int y, string name, ref string value )
	{
		value = CustomGUI.TextField( EditRect( x, y ), value );
		// Writes the edited text back through value on every call, and reports true only on the
		// frame the button is clicked.
		if( CustomGUI.Button( ButtonRect( x, y ), name ) ) {
			return true;
		}
		
		return false;
	}
}
