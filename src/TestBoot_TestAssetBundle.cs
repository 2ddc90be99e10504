/*
 * Test screen that loads one asset bundle at a time through DLCManager and shows it. A texture
 * goes on mUITexture; a character or 3D model is instantiated, turned by dragging and zoomed by
 * pinching. OnGUI runs whatever mOnGUI holds, cycling Standby, UnloadTexture and LoadTexture. A
 * button only records the request, the next call clears the previous result and cancels its key,
 * and the call after that waits for the cancel and then loads, clears or leaves. IsExecuting marks
 * a pending load and replaces the buttons with a loading label.
 */
using System;
using UnityEngine;
using Belletra;

public partial class TestBoot_TestAssetBundle : TestBoot_TestBase
{
	/// <summary>
	/// Drag phases, advanced one step per call: Idle goes to Began on a touch, Began goes straight
	/// to Moved, Moved goes to Ended on release, and Ended goes back to Idle.
	/// </summary>
	enum TouchState : int
	{
		Idle,
		Began,
		Moved,
		Ended,
	};

	[SerializeField]
	private UITexture		mUITexture		= null;

	private string			mText;
	private string			mName;
	private string			mKey;
	private bool			mIsExit			= false;
	private bool			mIsClear		= false;
	private Action			mOnGUI			= null;
	private GameObject		mLoadObject		= null;
	[SerializeField]
	private AudioClip		mAudio			= null;
	private DLCManager.Type	mLoadType;

	private Camera			mMainCamera		= null;
	private TouchState		mTouchState		= TouchState.Idle;
	private Vector3			mPrevTouchPosition;
	private Vector3			mCurrentTouchPosition;
	private Quaternion		mCurrentRotation;

	private Vector3			mCameraBasePosition;
	/// <summary>
	/// AdjustCamera adds this to the camera's z position. Each unload and each Reset set it back to
	/// 0.
	/// </summary>
	private float			mCameraAdjustPosition;
	
	private GameObject		mLightObject		= null;
	private bool			mDisplayGUI			= true;

	private float			mCameraInitialFOV = 0;
	private bool			mResetRequest = false;

	private float			mPinchStartLength = 0;
	private float			mPinchRatio = 0;
	private bool			mIsPinching = false;
	private float			mPinchStartFOV = 0;


	private void Awake()
	{
		mResetRequest = false;
		mDisplayGUI   = true;

		// ライトオブジェクト作成
		mLightObject = new GameObject( "TestLight" );
		mLightObject.transform.parent = transform;

		Light light = mLightObject.AddComponent<Light>();
		light.transform.localPosition = Vector3.zero;
		light.color = Color.white;
		light.type  = LightType.Directional;

		// The camera is found by its object name. If it is absent, mMainCamera stays null, and
		// AdjustCamera and Reset leave the camera alone.
		GameObject mainCameraObj = GameObject.Find( "Main Camera" );
		if( null != mainCameraObj ) {
			mMainCamera = mainCameraObj.GetComponent<Camera>();			
			mCameraInitialFOV = mMainCamera.fieldOfView;
		}
	}

	private void Update()
	{
		UpdateObject();
		
		// The Reset button only sets mResetRequest during OnGUI; the reset itself runs here, in
		// the next Update.
		if( mResetRequest ) {
			Reset();
		}
	}

	void OnEnable()
	{
		IsExecuting     = false;
		mText           = string.Empty;
		mName           = string.Empty;
		mKey            = string.Empty;
		mIsExit         = false;
		mIsClear        = false;
		mTouchState     = TouchState.Idle;
		mPrevTouchPosition    = Vector3.zero;
		mCurrentTouchPosition = Vector3.zero;
		mCameraAdjustPosition = 0;
		mOnGUI                = OnGUI_Standby;

		mUITexture.gameObject.SetActive( false );
		
		Reset();
	}

	void OnDisable()
	{
		mUITexture.gameObject.SetActive( false );
	}

	void OnDestroy()
	{
	}

	void OnGUI()
	{
		if( null != mOnGUI ) {
			mOnGUI();
		}
	}
	
	void OnGUI_Standby()
	{
		if( !IsExecuting ) {
			mIsClear = false;

			if( mDisplayGUI ) {
				// Each of these six buttons only records what to do and hands over to
				// OnGUI_UnloadTexture. The load itself starts two OnGUI calls later.
				if( CustomGUI.Button( ButtonRect( 0, 1 ), "Back" ) ) {
					mIsExit = true;
					mOnGUI  = OnGUI_UnloadTexture;
				}

				if( CustomGUI.Button( ButtonRect( 1, 1 ), "Load Tex" ) ) {
					mOnGUI   = OnGUI_UnloadTexture;
					mLoadType = DLCManager.Type.ASSET_BUNDLE_RESOURCE_TEX;
				}
				
				if( CustomGUI.Button( ButtonRect( 2, 1 ), "Load Chara" ) ) {
					mOnGUI   = OnGUI_UnloadTexture;
					mLoadType = DLCManager.Type.ASSET_BUNDLE_RESOURCE_CHARA;
				}	
				
				if( CustomGUI.Button( ButtonRect( 0, 2 ), "Load Stage" ) ) {
					mOnGUI   = OnGUI_UnloadTexture;
					mLoadType = DLCManager.Type.ASSET_BUNDLE_RESOURCE_STAGE;
				}
				
				if( CustomGUI.Button( ButtonRect( 1, 2 ), "Load Chao" ) ) {
					mOnGUI   = OnGUI_UnloadTexture;
					mLoadType = DLCManager.Type.ASSET_BUNDLE_CHAO3D;
				}
				
				if( CustomGUI.Button( ButtonRect( 2, 2 ), "Clear" ) ) {
					mOnGUI = OnGUI_UnloadTexture;
					mIsClear = true;
				}
				
				if( string.Empty != mKey ) {
					string path = Env.MakeFileURL( mKey, false );
					CustomGUI.Label( TextRect( 0, 3 ), "Path:" + path );
				}
				mText = CustomGUI.TextField( TextRect( 0, 4 ), mText );
				
				mName = CustomGUI.TextField( TextRect( 0, 5 ), mName );
				
				CustomGUI.Label( TextRect( 0, 6 ), "Mem:" + UnityEngine.Profiler.usedHeapSize );
			}
			
			// Drawn even when mDisplayGUI is off, so the ON/OFF button can bring the other buttons
			// back.
			switch( mLoadType ) {
			case DLCManager.Type.ASSET_BUNDLE_RESOURCE_CHARA:
			case DLCManager.Type.ASSET_BUNDLE_CHAO3D:
				if( CustomGUI.Button( ButtonRect( 1, 10 ), "Reset" ) ) {
					mResetRequest = true;
				}
				if( CustomGUI.Button( ButtonRect( 2, 10 ), (mDisplayGUI ? "ON" : "OFF") ) ) {
					mDisplayGUI = (mDisplayGUI ? false : true);
				}
				break;
			}
		}
		else {
			CustomGUI.Label( TextRect( 0, 3 ), "Now Loading..." );
		}
	}

	void OnGUI_UnloadTexture()
	{
		mCameraAdjustPosition = 0;
		IsExecuting  = true;		
		
		// Removes whatever the previous load produced before the next one starts, so only one
		// result is shown at a time.
		if( mUITexture.mainTexture != null ) {
			mUITexture.mainTexture = null;
			mUITexture.gameObject.SetActive( false );
		}
		
		if( null != mLoadObject ) {
			GameObject.Destroy( mLoadObject );
			mLoadObject = null;
		}
		mAudio = null;

		if( string.Empty != mKey ) {			
			DLCManager.Instance.UnloadWithCancel( mKey );
		}
		mOnGUI = OnGUI_LoadTexture;
	}

	void OnGUI_LoadTexture()	
	{
		// Returns on each OnGUI call until DLCManager reports that the cancel has finished.
		// UnloadUnusedAssets then frees what the cleared texture and object held.
		if( !DLCManager.Instance.IsCanceled() ) {
			return;
		}
		Resources.UnloadUnusedAssets();
		
		// Clear takes precedence over Back, and both take precedence over a new load of mLoadType
		// with the typed text.
		if( mIsClear ) {
			mOnGUI  = OnGUI_Standby;
			IsExecuting = false;
		}
		else if( mIsExit ) {
			EventDispatch.GenerateEvent( TestBootState.TransitionFlowEventName, TestBootState.emFlow.AssetBundle, TestBootState.emFlow.Main );
		}
		else {
			
			mKey = DLCManager.Instance.Load( mLoadType, mText, DidDownloadSuccess, DidDownloadFailure );
			mOnGUI = OnGUI_Standby;
		}
	}
	
	void DidDownloadSuccess( AssetBundleResult result )
	{
		if( mLoadType == DLCManager.Type.ASSET_BUNDLE_RESOURCE_TEX ) {
			mUITexture.mainTexture = result.Texture;
			// The scale is half the pixel size: a 512×256 texture gets localScale (256, 128, 0).
			mUITexture.transform.localScale = new Vector3( result.Texture.width / 2f, result.Texture.height / 2f, 0 );
			mUITexture.gameObject.SetActive( true );
		}
		else if( mLoadType == DLCManager.Type.ASSET_BUNDLE_RESOURCE_CHARA ) {
			GameObject obj = DLCManager.Instance.LoadGameObject( mKey );
			mLoadObject = Instantiate( obj, Vector3.zero, Quaternion.identity ) as GameObject;
			AdjustCamera();
		}
		else if( mLoadType == DLCManager.Type.ASSET_BUNDLE_RESOURCE_AUDIO ) {
			mAudio = result.Audio;
		}
		else if( mLoadType == DLCManager.Type.ASSET_BUNDLE_RESOURCE_STAGE ) {
			GameObject obj = DLCManager.Instance.LoadPackedGameObject( mKey, mName );
			mLoadObject = Instantiate( obj ) as GameObject;
		}
		else if( mLoadType == DLCManager.Type.ASSET_BUNDLE_CHAO3D ) {
			GameObject obj = DLCManager.Instance.LoadGameObject( mKey );
			mLoadObject = Instantiate( obj, Vector3.zero, Quaternion.identity ) as GameObject;
			AdjustCamera();
		}

		// Runs for every type once the result has been shown or instantiated, and clearing
		// IsExecuting returns the GUI to its buttons.
		DLCManager.Instance.UnloadWithCancel( mKey );
		IsExecuting = false;
	}

	void DidDownloadFailure( AssetBundleResult result )
	{
		IsExecuting = false;
	}

	void AdjustCamera()
	{
		if( null == mMainCamera ) {
			return;
		}
				
		Vector3 min, max;
		GetBoundingSize( out min, out max );

		mCameraBasePosition = Vector3.zero;
		// The camera distance is five times the model's height, and the camera height is the
		// model's vertical centre. With min.y 0 and max.y 2 the base z is 10 and y is 1, so the
		// camera sits at (0, 1, -10) before the adjust offset is added.
		mCameraBasePosition.z = (Mathf.Abs( max.y - min.y ) * 5.0f);
		mCameraBasePosition.y = (max.y + min.y) * 0.5f;
		
		Vector3 camPosition = Vector3.zero;
		camPosition.x = 0;
		camPosition.z = -mCameraBasePosition.z + mCameraAdjustPosition;
		camPosition.y = mCameraBasePosition.y;
		
		mMainCamera.transform.localPosition = camPosition;
		mMainCamera.transform.LookAt( camPosition, Vector3.up );
	}

	void UpdateObject()
	{
		if( null == mLoadObject ) {
			return;
		}

		// Only the character and 3D types can be rotated; textures, audio and stages are left
		// alone.
		switch( mLoadType ) {
		case DLCManager.Type.ASSET_BUNDLE_RESOURCE_CHARA:
		case DLCManager.Type.ASSET_BUNDLE_CHAO3D:
			break;
		default:
			return;
		}
		// Saving the last position first turns the difference below into a per-frame drag delta.
		mPrevTouchPosition = mCurrentTouchPosition;
		
		UpdateMobileTouch();
		
		if( null != mLoadObject && mTouchState == TouchState.Moved ) {
			Vector3 vec = (mCurrentTouchPosition - mPrevTouchPosition);
			// The drag is halved and read as degrees: a 10-pixel horizontal drag turns 5 degrees
			// about the down axis, and a vertical drag turns about the right axis.
			vec *= 0.5f;
			
			Quaternion xRot = Quaternion.AngleAxis( vec.y, Vector3.right );
			Quaternion yRot = Quaternion.AngleAxis( vec.x, Vector3.down );
			Quaternion addRot = xRot * yRot;
			// Multiplying on the left applies each step in world space, on top of the rotation
			// captured when the touch began.
			mCurrentRotation = addRot * mCurrentRotation;

			mLoadObject.transform.rotation = mCurrentRotation;
		}
	}

	void Reset()
	{
		// キャラ情報初期化
		if( null != mLoadObject ) {
			// An angle of 0 about any axis is the identity, so the model faces its default
			// direction again.
			mLoadObject.transform.localRotation = Quaternion.AngleAxis( 00, Vector3.up );
		}
		if( null != mMainCamera ) {
			mCameraAdjustPosition = 0;
			mMainCamera.fieldOfView = mCameraInitialFOV;
			AdjustCamera();
		}

		mDisplayGUI = true;
		mResetRequest = false;
	}
    
	void UpdateEditorTouch()
	{
		mCurrentTouchPosition = Input.mousePosition;
		
		switch( mTouchState ) {
		case TouchState.Idle: {
			if( Input.GetMouseButtonDown( 0 ) ) {
				mTouchState = TouchState.Began;
				mCurrentRotation = mLoadObject.transform.rotation;
			}
			break;
		}
		case TouchState.Began: {
			mTouchState = TouchState.Moved;
			break;
		}
		case TouchState.Moved: {
			if( Input.GetMouseButtonUp( 0 ) ) {
				mTouchState = TouchState.Ended;
			}
			break;
		}
		case TouchState.Ended: {
			mTouchState = TouchState.Idle;
			break;
		}
		}

		// Zoom
		float deltaFOV = Input.GetAxis( "Mouse ScrollWheel" );
		// Scroll input is clamped to ±2 and scaled by 15, so a wheel step of 0.1 lowers the field
		// of view by 1.5 degrees. The result is kept between 10 and 170.
		deltaFOV = Mathf.Clamp( deltaFOV, -2.0f, 2.0f );
		mMainCamera.fieldOfView -= deltaFOV * 15.0f;
		mMainCamera.fieldOfView = Mathf.Clamp( mMainCamera.fieldOfView, 10.0f, 170.0f );
	}
	
	void UpdateMobileTouch()
	{
		// Two or more touches pinch-zoom and skip rotation; fewer touches fall through to
		// single-finger dragging.
		if( !MobileCameraAction() ) {
			MobileObjectAction();
		}
	}
    
	void MobileObjectAction()
	{
		if( 0 < Input.touchCount ) {
			Touch touch = Input.GetTouch( 0 );
			mCurrentTouchPosition.Set( touch.position.x, touch.position.y, 0 );
		}
		
		switch( mTouchState ) {
		case TouchState.Idle: {
			if( 0 < Input.touchCount ) {
				mTouchState = TouchState.Began;
				mCurrentRotation = mLoadObject.transform.rotation;
			}
			break;
		}
		case TouchState.Began: {
			mTouchState = TouchState.Moved;
			break;
		}
		case TouchState.Moved: {
			if( Input.touchCount <= 0 ) {
				mTouchState = TouchState.Ended;
			}
			break;
		}
		case TouchState.Ended: {
			mTouchState = TouchState.Idle;
			break;
		}
		}
	}
	
	void AddCameraFOV( float delta )
	{
	}

	bool MobileCameraAction()
	{
		if( 2 > Input.touchCount ) {
			mIsPinching = false;
			return false;
		}
		
		Touch t1 = Input.GetTouch( 0 );
		Touch t2 = Input.GetTouch( 1 );
		
		if( !mIsPinching ) {
			// The baseline distance and field of view are taken only on the first frame of a
			// pinch. mIsPinching is cleared once fewer than two fingers remain, so each new pinch
			// starts fresh.
			mPinchStartLength = (t1.position - t2.position).sqrMagnitude;
			mPinchStartFOV = mMainCamera.fieldOfView;
		}
		
		float length = (t1.position - t2.position).sqrMagnitude;
		mPinchRatio = length / mPinchStartLength;
		// Squared distances are compared and the ratio is inverted, so spreading the fingers zooms
		// in. Doubling the distance gives a ratio of 4, which inverts to 0.25 and turns a
		// 60-degree field into 15. The factor is held between 0.1 and 5.
		mPinchRatio = Mathf.Clamp( 1.0f / mPinchRatio, 0.1f, 5.0f );
		
		mMainCamera.fieldOfView = mPinchStartFOV * mPinchRatio;
		mMainCamera.fieldOfView = Mathf.Clamp( mMainCamera.fieldOfView, 10.0f, 170.0f );
		
		mIsPinching = true;
		
		return true;
	}	
}
