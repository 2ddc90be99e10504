/*
 * Resolves downloadable content by numeric id or by type and file name, builds its server or local
 * storage URL, and hands the request to AssetBundleManager, tracking each request under a string
 * key. A static table of DlcData, indexed by the Type enum, supplies the folder, extension, cache
 * flag and storage mode for each category. Each new key gets one OneDlcReqInfo, which picks the
 * final URL from update files, forced downloads, time-based refresh rules and files already on
 * disk, and passes the download result to every caller that joined while it was in flight. DlcInfo
 * adds a per-id reference count on top of Load and Unload, and Push and Pop unload what was loaded
 * between the two calls. Create must run before Instance is used, since DlcInfo and the static
 * methods reach the manager through Instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Belletra
{
	public class DLCManager
	{
		/// <summary>
		/// Each value, cast to int, indexes mDlcDataTable, so this order must match the order of
		/// the table entries; COUNT equals the number of entries and has no entry of its own.
		/// </summary>
		public enum Type
		{
			TEX_CHARACTER_D6 = 0,
			TEX_CHARACTER_THUMB_D6,
			TEX_CHARACTER_MILEAGE_D6,

			TEX_CHAO_D6,
			TEX_CHAO_THUMB_D6,

			TEX_ITEM_D6,

			TEX_OTHER_D6,
			TEX_NOTICE_D6,
			TEX_MILEAGE_ROAD_D6,

			ASSET_BUNDLE_RESOURCE_AUDIO,
			ASSET_BUNDLE_RESOURCE_CHARA,
			ASSET_BUNDLE_RESOURCE_TEX,
			ASSET_BUNDLE_RESOURCE_ATLAS,
			ASSET_BUNDLE_RESOURCE_STAGE,

			ASSET_BUNDLE_CHAO3D,
			ASSET_BUNDLE_REDUCTION_DEVICE,

			COUNT
		}

		/// <summary>
		/// Per-category settings (folder, file prefix, id number format, extension, asset kind and
		/// cache rules), read when building paths, hash keys and storage decisions.
		/// </summary>
		class DlcData
		{
			/// <summary>
			/// 生存期間
			/// </summary>
			public enum StorageMode
			{
				/// <summary>
				/// Only NONE and VERSIONED_IMAGE appear in the static table; the hour, day and
				/// fixed-span modes drive the refresh checks in OneDlcReqInfo.
				/// </summary>
				NONE,
				ALWAYS,
				EVERY_HOUR,
				EVERY_DAY,
				VERSIONED_IMAGE,
				EVERY_DEF_TIME
			}

			public bool mPacked;
			public bool mCommon;
			public string mFormat;
			public string mPath;
			public string mFilePrefix;
			public string mExtension;
			public bool mUseCache;
			public bool mUseCdn;

			public StorageMode mStorageMode;
			public AssetBundleRequest.Type mType;

			public DlcData(bool packed, bool common, string format, string path,
						   string filePrefix, string extension, AssetBundleRequest.Type objectType,
						   bool useCache, bool useCdn, StorageMode storageMode)
			{
				mPacked = packed;
				mCommon = common;
				mFormat = format;
				mPath = path;
				mFilePrefix = filePrefix;
				mExtension = extension;
				mUseCache = useCache;
				mUseCdn = useCdn;
				mStorageMode = storageMode;
				mType = objectType;
			}

			/// <summary>
			/// True for every entry whose asset kind is TEXTURE, which includes texture asset
			/// bundles, not only png files; LoadInner uses it to decide whether the version check
			/// applies.
			/// </summary>
			public bool IsImage()
			{
				if( mType == AssetBundleRequest.Type.TEXTURE ) {
					return true;
				}

				return false;
			}

			/// <summary>
			/// Decides by folder instead: "Texture/character" matches, but
			/// "AssetBundle/Resource/Texture" does not, since the word has no slash after it.
			/// </summary>
			public bool IsTexture()
			{
				if( mPath.Contains( "Texture/" ) ) {
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// One download request for one hash key: builds the relative path, resolves the load and
		/// true URLs, and keeps the callbacks of every caller that asked for this key while it was
		/// in flight.
		/// </summary>
		class OneDlcReqInfo
		{
			public OneDlcReqInfo( Type type, int id, string filename )
			{
				mType		= type;
				mId			= id;
				mOverwrite	= false;
				mStorage	= false;
				mTrueURL	= null;

				// Reads the outer class's static table; a type of COUNT has no entry and throws
				// IndexOutOfRangeException here.
				DlcData dlcData = mDlcDataTable[ (int)type ];
				// Packed types append the name to the folder with no slash, so a null name gives
				// "AssetBundle/Resource/Gameplay.assetbundle"; otherwise a nonzero id is
				// formatted, e.g. TEX_CHARACTER_D6 and 123 give "Texture/character/000123.png",
				// and id 0 uses the file name, e.g. "Texture/item/foo.png".
				if( dlcData.mPacked ) {
					if( filename == null ) {
						mPath = dlcData.mPath + dlcData.mExtension;
					}
					else {
						mPath = dlcData.mPath + filename + dlcData.mExtension;
					}
				}
				else if( id != 0 ) {
					mPath = dlcData.mPath + "/" + dlcData.mFilePrefix + id.ToString( dlcData.mFormat ) + dlcData.mExtension;
				}
				else {
					mPath = dlcData.mPath + "/" + dlcData.mFilePrefix + filename + dlcData.mExtension;
				}

				mSuccessCallbackList	= new List<DidDownloadSuccess>( 10 );
				mFailureCallbackList	= new List<DidDownloadFailure>( 10 );
			}

			public Type Type
			{
				get{return mType;}
			}

			public int Id
			{
				get{return mId;}
			}

			public string Path
			{
				get{return mPath;}
			}

			public string loadUrl
			{
				get{return mLoadURL;}
			}

			public string trueUrl
			{
				get{return mTrueURL;}
			}

			public bool IsStorage
			{
				get{return mStorage;}
			}

			public bool IsOverwrite
			{
				get{return mOverwrite;}
			}

			/// <summary>
			/// Each read wraps SuccessCallback in a new delegate; LoadInner passes it to
			/// AssetBundleManager so one result reaches every entry in mSuccessCallbackList.
			/// </summary>
			public DidDownloadSuccess Success
			{
				get{return new DidDownloadSuccess(SuccessCallback);}
			}

			public DidDownloadFailure Failure
			{
				get{return new DidDownloadFailure(FailureCallback);}
			}

			/// <summary>
			/// Must run once after construction and before the request is issued, since it fills
			/// mLoadURL, mTrueURL, mStorage and mOverwrite, which LoadInner passes on. An update
			/// file wins first; otherwise a forced download gets a server URL with overwrite, and
			/// the normal case asks CheckLoadFromStorage whether the cached copy may be used.
			/// </summary>
			public void MakeFinalUrl( bool forceFromServer )
			{
				DlcData dlcData = mDlcDataTable[ (int)mType ];

				// アップデートファイルはforceで更新
				bool updateFromServer = CheckUpdateFromServer();
				// CheckUpdateFromServer has already set both URLs and rewritten mPath; mStorage
				// stays false from the constructor, which also skips the local-file check below.
				if (updateFromServer) {
					mOverwrite = true;
				}
				else {

					if (forceFromServer == true || Env.ForceDownloadImage) {
						//ローカルストレージにある画像の場合、
						//たとえサーバ上が更新されていなかったとしても、サーバから重複させてDLしてしまう
						//ローカルストレージにある画像は、サーバから直接ロード
						mLoadURL = Env.MakeFileURL(mPath, dlcData.mCommon);
						mStorage = false;
						mOverwrite = true;
					}
					else {
						mLoadURL = Env.MakeFileURL(mPath, dlcData.mCommon);
						CheckLoadFromStorage();
					}

					// 実体アクセスURL
					mTrueURL = mLoadURL;
				}


				// ローカルストレージアクセスに切り替えるかをさらにチェック
				// ただし強制サーバロード修正の場合は飛ばす
				if(mStorage == true && updateFromServer == false)
				{
					string path = null;
					// fileServerTypeがプリセットの場合(リリースなどの場合)はURLを解体してローカルファイルの直下につないで新しいURLを作ります。
					// fileServerTypeがフォルダの場合(手元専用)は直接STORAGEROOTを使うことで運用状態に近い状況(同じ挙動)で動かすことができます。
					if(Env.fileServerType == Env.FileServerType.RELEASE) {
						string[] paths = null;
						switch(Application.platform)
						{
							case RuntimePlatform.Android :
								paths = mLoadURL.Split(mSeparatorAndroidForPC,System.StringSplitOptions.None);
								path = Env.MakeStorageFilePath(paths[paths.Length-1],dlcData.mCommon);
								break;
							case RuntimePlatform.IPhonePlayer :
								paths = mLoadURL.Split(mSeparatorIPhoneForPC,System.StringSplitOptions.None);
								path = Env.MakeStorageFilePath(paths[paths.Length-1],dlcData.mCommon);
								break;
							default :
								paths = mLoadURL.Split(mSeparatorEditorForPC,System.StringSplitOptions.None);
								path = paths[paths.Length-1];
							break;
						}
					}
					else {
						// Folder servers take the last part after any separator Env supplies and
						// attach it to the storage root.
						string[] separators = Env.GetURLSeparator();
						string[] urlParts = mLoadURL.Split(separators,System.StringSplitOptions.None);
						string fileName = urlParts[urlParts.Length-1];
						// Only if this file exists does the load URL switch to the storage path;
						// otherwise the server URL stays while mStorage remains set.
						path = Env.GetStorageRootPath() + fileName;
					}

					// ファイルがあるか確かめる
					if (System.IO.File.Exists(path)) {
						// またフルパスはURLにする
						mLoadURL = Env.MakeStorageFilePath(mPath,dlcData.mCommon);
						
						// 実体アクセスURL
						mTrueURL = mLoadURL;
					}
				}
			}

			/// <summary>
			/// Returns true only when the update table lists this file name, its Date has been
			/// reached and its Version is newer than the one stored under "update_file_" plus the
			/// name; e.g. stored 2 and listed 3 passes and stores 3, so the next request for the
			/// file returns false.
			/// </summary>
			bool CheckUpdateFromServer()
			{
				string[] paths = mPath.Split('/');
				string fileName = paths[paths.Length -1];
				CsvFileUpdateInfo fileUpdateInfo = CsvManager.Instance.GetFileUpdateInfo(fileName);
				if (fileUpdateInfo == null)
				{
					return false;
				}

				long currentUnixTime = Utility.GetCurrentUnixTime();

				// サーバ側の時間になった後にアップデートが適用されるので忘れずに！
				if (currentUnixTime < fileUpdateInfo.Date)
				{
					return false;
				}

				string key = "update_file_" + fileName;
				int currentVersion = PlayerPrefs.GetInt(key,0);
				if (fileUpdateInfo.Version <= currentVersion)
				{
					return false;
				}

				// これ以降一度ローカルストレージへアクセスするのでファイルを代わりに差し替えてしまいます。
				PlayerPrefs.SetInt(key, fileUpdateInfo.Version);
				PlayerPrefs.Save();


				// The true URL is built from the original file name before mPath is rewritten,
				// while the load URL points at the server file name from the update table.
				var dlcData = DLCManager.mDlcDataTable[(int)this.mType];

				// ローカルストレージにあるアプデファイルなんて絶対ないはずなので、trueURLを無条件に作成する。
				mTrueURL = Env.MakeFileURL(mPath, dlcData.mCommon, true);
				// アップデートファイルがあったので、アップデートファイルへ切り替え
				string rightSideFile = paths[paths.Length -1];
				mPath = mPath.Replace(rightSideFile, fileUpdateInfo.ServerFileName);

				mLoadURL = Env.MakeFileURL(mPath, dlcData.mCommon, true);


				return true;
			}

			/// <summary>
			/// mStorage starts as the table's cache flag; the time-based modes can clear it and set
			/// mOverwrite when their interval has passed, while NONE, ALWAYS and VERSIONED_IMAGE
			/// leave it unchanged. MakeFinalUrl ignores the return value.
			/// </summary>
			bool CheckLoadFromStorage()
			{
				DlcData dlcData = mDlcDataTable[ (int)mType ];

				mStorage = dlcData.mUseCache;

				switch( dlcData.mStorageMode ) {
				case DlcData.StorageMode.NONE:
					break;

				case DlcData.StorageMode.ALWAYS:
					break;

				case DlcData.StorageMode.EVERY_HOUR:
					CheckLoadFromStorage_EveryHour();
					break;

				case DlcData.StorageMode.EVERY_DAY:
					CheckLoadFromStorage_EveryDay();
					break;

				case DlcData.StorageMode.VERSIONED_IMAGE:
					// MakeFinalUrlで処理済み
					break;

				case DlcData.StorageMode.EVERY_DEF_TIME:
					CheckLoadFromStorage_EveryDefTime();
					break;
				}

				return mStorage;
			}

			/// <summary>
			/// 基準時間
			/// </summary>
			void CheckLoadFromStorage_EveryDefTime()
			{
				// The last download time is stored as a string under mPath with default "0", so
				// the first check sees the whole Unix time as the span and refreshes. E.g. last
				// 1000, now 4600 and dlcEveryDefTime 3600 give a span of 3600, which refreshes and
				// stores 4600.
				string lastDlcTimeStr = PlayerPrefs.GetString(mPath, "0");

				long lastDlcTime = long.Parse(lastDlcTimeStr);
				long nowTime = Utility.GetCurrentUnixTime();

				long span = nowTime - lastDlcTime;

				if (ServerParam.dlcEveryDefTime <= span) {
					PlayerPrefs.SetString(mPath, nowTime.ToString());
					PlayerPrefs.Save();
				
					mStorage = false;
					mOverwrite = true;
				}
			}

			/// <summary>
			/// 日跨ぎ
			/// </summary>
			void CheckLoadFromStorage_EveryDay()
			{
				// Uses the same stored time under mPath, but refreshes when Utility.IsAcrossDay
				// reports a day boundary between the two times.
				string lastDlcTimeStr = PlayerPrefs.GetString(mPath, "0");

				long lastDlcTime = long.Parse(lastDlcTimeStr);
				long nowTime = Utility.GetCurrentUnixTime();

				if(Utility.IsAcrossDay(lastDlcTime, nowTime)) {
					PlayerPrefs.SetString(mPath, nowTime.ToString());
					PlayerPrefs.Save();
					
					mStorage = false;
					mOverwrite = true;
				}
			}

			/// <summary>
			/// 時跨ぎ
			/// </summary>
			void CheckLoadFromStorage_EveryHour()
			{
				// As the day check, with an hour boundary from Utility.IsAcrossHour.
				string lastDlcTimeStr = PlayerPrefs.GetString(mPath, "0");

				long lastDlcTime = long.Parse(lastDlcTimeStr);
				long nowTime = Utility.GetCurrentUnixTime();
				
				if(Utility.IsAcrossHour(lastDlcTime, nowTime)) {
					PlayerPrefs.SetString(mPath, nowTime.ToString());
					PlayerPrefs.Save();
					
					mStorage = false;
					mOverwrite = true;
				}
			}

			/// <summary>
			/// Null entries are kept and skipped when the callbacks run; nothing is ever removed,
			/// so every caller added for this key is called on each result.
			/// </summary>
			public bool AddCallback( DidDownloadSuccess success, DidDownloadFailure failure )
			{
				mSuccessCallbackList.Add( success );
				mFailureCallbackList.Add( failure );

				return true;
			}

			/// <summary>
			/// The count is read before the loop, so callbacks added during an invocation are not
			/// called in this pass.
			/// </summary>
			private void SuccessCallback( AssetBundleResult result )
			{
				int		count	= mSuccessCallbackList.Count;
				for( int i = 0; i < count; ++i ) {
					DidDownloadSuccess	success	= mSuccessCallbackList[i];
					if( success != null ) {
						success.Invoke( result );
					}
				}
			}

			private void FailureCallback( AssetBundleResult result )
			{
				int		count	= mFailureCallbackList.Count;
				for( int i = 0; i < count; ++i ) {
					DidDownloadFailure	failure	= mFailureCallbackList[i];
					if( failure != null ) {
						failure.Invoke( result );
					}
				}
			}

			private string mEmuPath;									// サーバーパス + ファイル名 + 拡張子 + Version
			private string mPath;										// サーバーパス + ファイル名 + 拡張子
			private string mTrueURL;									// 実体が欲しいのであればこれを使ってください。
			private string mLoadURL;
			private Type mType;
			private int mId;
			private bool mStorage;
			private bool mOverwrite;

			private List<DidDownloadSuccess> mSuccessCallbackList;
			private List<DidDownloadFailure> mFailureCallbackList;

			static string[] mSeparatorEditorForPC		= {"file://"};								// エディター用 // Application.dataPath に先頭の file://は残るため除去する必要がある
			static string[] mSeparatorAndroidForPC		= {"assets/Common/", "assets/Android/"};	// Android用
			static string[] mSeparatorIPhoneForPC		= {"assets/Common/", "assets/iPhone/"};		// iPhone用

		}

		/// <summary>
		/// Reference-counted wrapper for one id: the first LoadWithRefCnt starts a single manager
		/// load, later callers queue behind it, and the last UnloadWithRefCnt unloads it.
		/// </summary>
		class DlcInfo
		{
			public DlcInfo()
			{
				mSuccessCallbackList	= new List<DidDownloadSuccess>( 10 );
				mFailureCallbackList	= new List<DidDownloadFailure>( 10 );

				// Reset(0) leaves an id of 0, which LoadWithRefCnt rejects until Reset is called
				// with a real id.
				Reset( 0 );
			}

			public int Id
			{
				get{return mId;}
			}

			public string DlcKey
			{
				get{return mDlcKey;}
			}

			public void Reset( int id )
			{
				mId			= id;
				mDlcKey		= string.Empty;
				mIsLoading	= false;
				mIsLoaded	= false;
				mRefCnt		= 0;

				mSuccessCallbackList.Clear();
				mFailureCallbackList.Clear();
			}

			private bool AddDownloadCallback( DidDownloadSuccess success, DidDownloadFailure failure )
			{
				mSuccessCallbackList.Add( success );
				mFailureCallbackList.Add( failure );

				return true;
			}

			/// <summary>
			/// Marks the entry loaded, so later LoadWithRefCnt calls go straight to DLCManager.Load
			/// instead of queueing.
			/// </summary>
			private void DownloadSuccessCallback( AssetBundleResult result )
			{
				mIsLoading	= false;
				mIsLoaded	= true;

				int		count	= mSuccessCallbackList.Count;
				for( int i = 0; i < count; ++i ) {
					DidDownloadSuccess	success	= mSuccessCallbackList[i];
					if( success != null ) {
						success.Invoke( result );
					}
				}
			}
			
			/// <summary>
			/// A failure also marks the entry loaded, so later callers likewise go straight to
			/// DLCManager.Load.
			/// </summary>
			private void DownloadFailureCallback( AssetBundleResult result )
			{
				mIsLoading	= false;
				mIsLoaded	= true;
				
				int		count	= mFailureCallbackList.Count;
				for( int i = 0; i < count; ++i ) {
					DidDownloadFailure	failure	= mFailureCallbackList[i];
					if( failure != null ) {
						failure.Invoke( result );
					}
				}
			}

			/// <summary>
			/// Returns false without counting for ids of 0 or less. Otherwise each call adds one
			/// reference; while not yet loaded, only the first call starts a load, using this
			/// object's fan-out callbacks and keeping the returned key for unloading.
			/// </summary>
			public bool LoadWithRefCnt( DidDownloadSuccess success, DidDownloadFailure failure )
			{
				bool returnVal	= true;

				if( 0 >= mId ) {
					returnVal	= false;
				}
				else {
					++mRefCnt;
					if( !mIsLoaded ) {
						returnVal	= AddDownloadCallback( success, failure );
						if( !mIsLoading ) {
							mIsLoading	= true;
							mIsLoaded	= false;
							mDlcKey		= DLCManager.Instance.Load( mId, new DidDownloadSuccess( DownloadSuccessCallback ), new DidDownloadFailure( DownloadFailureCallback ) );
						}
					}
					else {
						// Already loaded: the manager finds the key in mInfoDic and reports
						// straight to the caller's success callback.
						DLCManager.Instance.Load( mId, success, failure );
					}
				}

				return returnVal;
			}
			
			/// <summary>
			/// Returns true when the count reaches 0 or below and the entry was unloaded; e.g. two
			/// loads then two unloads return false, then true.
			/// </summary>
			public bool UnloadWithRefCnt()
			{
				--mRefCnt;
				if( 0 >= mRefCnt ) {
					UnloadIgnoreRefCnt();
					return true;
				}

				return false;
			}

			public void UnloadIgnoreRefCnt()
			{
				// With no key, because no load was started, nothing is reset here, including the
				// count.
				if( string.IsNullOrEmpty( mDlcKey ) ) {
					return;
				}

				// 参照カウンタはここで無視します
				// ロード中のものをアンロードすると取得できていないので、ここでキャンセルをとる
				if( DLCManager.Instance.IsLoaded( mId ) ) {
					// IsLoaded(mId) only checks that the key is still registered, so a load still
					// in flight is cancelled too; UnloadWithCancel also removes this entry from
					// mDlcInfoList by key.
					DLCManager.Instance.UnloadWithCancel( mDlcKey );
				}

				mId				= 0;
				mDlcKey			= string.Empty;
				mIsLoading		= false;
				mIsLoaded		= false;
				mRefCnt			= 0;

				mSuccessCallbackList.Clear();
				mFailureCallbackList.Clear();
			}

			public bool IsUsing()
			{
				return 0 < mRefCnt;
			}

			private int mId;
			private string mDlcKey;
			private bool mIsLoading;
			private bool mIsLoaded;
			private short mRefCnt;

			private List<DidDownloadSuccess>	mSuccessCallbackList;
			private List<DidDownloadFailure>	mFailureCallbackList;
		}

		/// <summary>
		/// Registers itself as the instance; Create skips construction when one exists, while
		/// calling this constructor directly replaces it.
		/// </summary>
		public DLCManager()
		{
			mInstance			= this;
			mInfoDic			= new Dictionary<string, OneDlcReqInfo>();
			mRemoveList			= new ArrayList();
		}

		/// <summary>
		/// ATLAS_TEXTURE_PATH is assigned before the table uses it. Each entry sits at the index of
		/// its Type value, so a new type needs an entry in the same position.
		/// </summary>
		static DLCManager()
		{
			mDlcInfoList		= new List<DlcInfo>( 10 );
			ATLAS_TEXTURE_PATH	= "AssetBundle/Resource/" + Env.atlasTextureExportFolder;

			mDlcDataTable		= new DlcData[]
			{
				new DlcData( false, true, "d6",					"Texture/character",		string.Empty,					".png",				AssetBundleRequest.Type.TEXTURE,	true,	true,	DlcData.StorageMode.VERSIONED_IMAGE )
				, new DlcData( false, true, "d6",				"Texture/character_thumb",	string.Empty,					".png",				AssetBundleRequest.Type.TEXTURE,	true,	true,	DlcData.StorageMode.VERSIONED_IMAGE )
				, new DlcData( false, false, "d6",				"AssetBundle/mileage_ch",	string.Empty,					".assetbundle",		AssetBundleRequest.Type.TEXTURE,	true,	true,	DlcData.StorageMode.VERSIONED_IMAGE )
				, new DlcData( false, true, "d6",				"Texture/chao",				string.Empty,					".png",				AssetBundleRequest.Type.TEXTURE,	true,	true,	DlcData.StorageMode.VERSIONED_IMAGE )
				, new DlcData( false, true, "d6",				"Texture/chao_thumb",		string.Empty,					".png",				AssetBundleRequest.Type.TEXTURE,	true,	true,	DlcData.StorageMode.VERSIONED_IMAGE )
				, new DlcData( false, true, "d6",				"Texture/item",				string.Empty,					".png",				AssetBundleRequest.Type.TEXTURE,	true,	true,	DlcData.StorageMode.VERSIONED_IMAGE )
				, new DlcData( false, true, "d6",				"Texture/other",			string.Empty,					".png",				AssetBundleRequest.Type.TEXTURE,	true,	true,	DlcData.StorageMode.VERSIONED_IMAGE )
				, new DlcData( false, true, "d6",				"Texture/notice",			string.Empty,					".png",				AssetBundleRequest.Type.TEXTURE,	true,	true,	DlcData.StorageMode.VERSIONED_IMAGE )
				, new DlcData( false, false, "d6",				"AssetBundle/mileage_map",	string.Empty,					".assetbundle",		AssetBundleRequest.Type.TEXTURE,	true,	true,	DlcData.StorageMode.VERSIONED_IMAGE )
				, new DlcData( false, false, "d6",				"AssetBundle/Resource/Audio",					string.Empty,					".assetbundle",		AssetBundleRequest.Type.AUDIO,		true,	true,	DlcData.StorageMode.VERSIONED_IMAGE )
				, new DlcData( false, false, "d6",				"AssetBundle/Resource/Character",				string.Empty,					".assetbundle",		AssetBundleRequest.Type.MODEL,		true,	true,	DlcData.StorageMode.VERSIONED_IMAGE )
				, new DlcData( false, false, "d6",				"AssetBundle/Resource/Texture",					string.Empty,					".assetbundle",		AssetBundleRequest.Type.TEXTURE,	true,	true,	DlcData.StorageMode.VERSIONED_IMAGE )
				, new DlcData( false, false, "d6",				ATLAS_TEXTURE_PATH,								string.Empty,					".assetbundle",		AssetBundleRequest.Type.TEXTURE,	true,	true,	DlcData.StorageMode.VERSIONED_IMAGE )
				, new DlcData( true,  false, "d6",				"AssetBundle/Resource/Gameplay",				string.Empty,					".assetbundle",		AssetBundleRequest.Type.MODEL,		true,	true,	DlcData.StorageMode.VERSIONED_IMAGE )
				, new DlcData( false, false, "d6",				"AssetBundle/Chao3D",							string.Empty,					".assetbundle",		AssetBundleRequest.Type.MODEL,		true,	true,	DlcData.StorageMode.VERSIONED_IMAGE )
				, new DlcData( false, false, "d6",				"AssetBundle/ReductionDevice",					string.Empty,					".bytes",			AssetBundleRequest.Type.OTHER,		false,	true,	DlcData.StorageMode.NONE )
			};

			mInstance			= null;
		}

		public static DLCManager Instance
		{
			get{return mInstance;}
		}

		public static void Create()
		{
			if( mInstance != null ) {
				return;
			}
			new DLCManager();
		}

		/// <summary>
		/// The id's category picks the table entry and key, e.g. an id mapping to TEX_CHAO_D6 with
		/// value 123 gives "Texture/chao/000123". The returned key is what Unload, IsLoaded and
		/// LoadGameObject accept.
		/// </summary>
		public string Load( int id, DidDownloadSuccess success, DidDownloadFailure failure )
		{
			Type type = GetDlcType( id );

			string key = GetHashKey( type, id );

			return LoadInner( type, id, string.Empty, key, success, failure );
		}

		/// <summary>
		/// The key is the folder plus the raw name without extension, e.g.
		/// ASSET_BUNDLE_RESOURCE_STAGE and "foo" give "AssetBundle/Resource/Gameplay/foo", though
		/// the packed path built later has no slash.
		/// </summary>
		public string Load( Type type, string filename, DidDownloadSuccess success, DidDownloadFailure failure )
		{
			string key = GetHashKey( type, filename );

			return LoadInner( type, 0, filename, key, success, failure );
		}

		private string LoadInner( Type type, int id, string filename, string key, DidDownloadSuccess success, DidDownloadFailure failure )
		{
			OneDlcReqInfo info = null;
			// A repeated key reuses the earlier request instead of downloading again.
			if( mInfoDic.TryGetValue( key, out info ) ) {
				if( null != success ) {
					AssetBundleRequest request = AssetBundleManager.Instance.GetResource( info.trueUrl );
					if( null != request ) {
						if( request.IsLoaded() ) {
							// Finished: the asset is handed over through RequestWaitAsset, and the
							// failure callback is not registered.
							AssetBundleManager.Instance.RequestWaitAsset( request, success );
						}
						else {
							// Still downloading: joins the fan-out list of the existing request.
							info.AddCallback( success, failure );
						}
						return key;
					}
					else {
						// 無ければ新規登録
						mInfoDic.Remove( key );
					}
				}
				else {
					// A null success callback only confirms the key is registered; no callback is
					// added.
					return key;
				}
			}

			// The entry goes into mInfoDic before the request is made, so IsLoaded reports true
			// from here on.
			info = new OneDlcReqInfo( type, id, filename );
			mInfoDic[key] = info;

			// 画像は更新されていたら強制的にダウンロード
			bool forceUpdateImage = false;

			// 指定バージョンへ強制更新
			int version				= GetVersion( type, id );
			DlcData dlcData			= mDlcDataTable[(int)type];
			bool useCache			= dlcData.mUseCache;

			if( dlcData.IsImage() )
			{
				if( dlcData.mStorageMode == DlcData.StorageMode.VERSIONED_IMAGE )
				{
					// The client's stored version uses the same key; with GetVersion returning 0,
					// a stored 0 is not less and nothing is forced. A newer server version
					// disables the cache, forces the download and saves the new version.
					int clientVersion = PlayerPrefs.GetInt( key, 0 );
					if( clientVersion < version ) {
						forceUpdateImage = true;
						useCache = false;
						PlayerPrefs.SetInt( key, version );
						PlayerPrefs.Save();
					}
				}
			}

			// Must precede Request, which reads loadUrl, trueUrl, IsStorage and IsOverwrite set
			// here.
			info.MakeFinalUrl( forceUpdateImage );

			info.AddCallback( success, failure );

			AssetBundleRequest newRequest	= AssetBundleManager.Instance.Request( info.loadUrl, info.trueUrl, version, dlcData.mType, info.Success, info.Failure, useCache, info.IsStorage, info.IsOverwrite );
			// The new request is also registered with CommunicationErrorWatcher.
			CommunicationErrorWatcher.Instance.AddWatchList( newRequest );

			return key;
		}

		public bool IsLoaded( int id )
		{
			Type type	= GetDlcType( id );

			string key	= GetHashKey( type, id );
			return IsLoaded( key );
		}

		/// <summary>
		/// True as soon as a request is registered under the key, even before the download
		/// finishes.
		/// </summary>
		public bool IsLoaded( string key )
		{
			if( mInfoDic.ContainsKey( key ) ) {
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns 0 for every type and id.
		/// </summary>
		private int GetVersion( Type type, int id )
		{
			int version = 0;
		
			return version;
		}

		/// <summary>
		/// Keys are gathered into mRemoveList first because Unload removes entries from mInfoDic,
		/// which cannot change while being enumerated; the shared list is cleared afterwards.
		/// </summary>
		public void UnloadAllTexture()
		{
			foreach(KeyValuePair<string,OneDlcReqInfo> pair in mInfoDic)
			{
				OneDlcReqInfo info		= pair.Value;
				DlcData dlcData			= mDlcDataTable[(int)info.Type];

				if(dlcData.mType == AssetBundleRequest.Type.TEXTURE)
				{
					mRemoveList.Add(pair.Key);
				}
			
			}

			int count = mRemoveList.Count;
			for(int i = 0 ; i < count ; i++)
			{
				string key = mRemoveList[i] as string;
				Unload(key);

			}

			mRemoveList.Clear();

			
		}

		/// <summary>
		/// Like UnloadAllTexture, but limited to .png entries, so texture asset bundles such as the
		/// mileage and resource textures stay loaded.
		/// </summary>
		public void UnloadAllPngTexture()
		{
			foreach(KeyValuePair<string,OneDlcReqInfo> pair in mInfoDic)
			{
				OneDlcReqInfo info		= pair.Value;
				DlcData dlcData			= mDlcDataTable[(int)info.Type];
				if( AssetBundleRequest.Type.TEXTURE == dlcData.mType
					&& dlcData.mExtension == ".png" )
				{
					mRemoveList.Add(pair.Key);
				}
				
			}
			
			int count = mRemoveList.Count;
			for(int i = 0 ; i < count ; i++)
			{
				string key = mRemoveList[i] as string;
				Unload(key);
			}
			
			mRemoveList.Clear();
		}
		
		/// <summary>
		/// Unloads the request through its true URL, forgets the key in both dictionaries and drops
		/// any DlcInfo holding this key, discarding its reference count.
		/// </summary>
		public void Unload( string key )
		{
			if (key == null) {
				return;
			}

			OneDlcReqInfo info = null;
			if( mInfoDic.TryGetValue( key, out info ) ) {
				AssetBundleManager.Instance.Unload( info.trueUrl, true );
				mInfoDic.Remove( key );
				if( null != mPushDic ) {
					mPushDic.Remove( key );
				}
				ResetIgnoreRefCnt( key );
			}
		}

		/// <summary>
		/// Unlike Unload, a running request is cancelled, and the DlcInfo lookup runs even when the
		/// key is unknown.
		/// </summary>
		public void UnloadWithCancel( string key )
		{
			if( key == null ) {
				return;
			}

			OneDlcReqInfo info = null;
			if( mInfoDic.TryGetValue( key, out info ) ) {
				AssetBundleManager.Instance.UnloadWithCancel( info.trueUrl, true );
				mInfoDic.Remove( key );
				if( null != mPushDic ) {
					mPushDic.Remove( key );
				}
			}
			
			ResetIgnoreRefCnt( key );
		}

		/// <summary>
		/// Ids of 0 or less are ignored.
		/// </summary>
		public void Unload( int id )
		{
			if( id <= 0 ) {
				return;
			}

			Type type = GetDlcType( id );
			string key = GetHashKey( type, id );

			Unload( key );
		}

		/// <summary>
		/// Returns null when the key was never loaded or was unloaded.
		/// </summary>
		private AssetBundleRequest Get( string key )
		{
			OneDlcReqInfo info = null;
			if( !mInfoDic.TryGetValue( key, out info ) ) {
				return null;
			}

			return AssetBundleManager.Instance.GetResource( info.trueUrl );
		}

		private AssetBundleRequest Get( Type type, int id )
		{
			string	key		= GetHashKey( type, id );

			return Get( key );
		}

		public string GetAssetBundleObjectName( int id )
		{
			Type type = GetDlcType( id );
			return GetAssetBundleObjectName( type, id );
		}

		/// <summary>
		/// Every type takes the default branch: the id as six digits, e.g. 42 gives "000042".
		/// </summary>
		public string GetAssetBundleObjectName( Type type, int id )
		{
			DlcData dlcData	= mDlcDataTable[ (int)type ];

			string objectName	= null;
			switch( type ) {
			default:
				objectName	= id.ToString( "d6" );
				break;
			}

			return objectName;
		}

		/// <summary>
		/// Needs a registered load: Get returns null otherwise, and reading assetbundleResult from
		/// it throws NullReferenceException.
		/// </summary>
		public GameObject LoadGameObject( int id )
		{
			Type type = GetDlcType( id );

			AssetBundleRequest	request		= Get( type, id );
			string objectName = GetAssetBundleObjectName( type, id );
			return request.assetbundleResult.LoadObject( objectName ) as GameObject;
		}

		/// <summary>
		/// The object name is the last segment of the key, e.g. "AssetBundle/Chao3D/000042" gives
		/// "000042".
		/// </summary>
		public GameObject LoadGameObject( string key )
		{
			AssetBundleRequest	request		= Get( key );

			string[] strs = key.Split( '/' );
			string name = strs[ strs.Length - 1 ];

			return request.assetbundleResult.LoadObject( name ) as GameObject;
		}

		/// <summary>
		/// Same precondition; packed bundles share one key, and the object inside is picked by
		/// name.
		/// </summary>
		public GameObject LoadPackedGameObject( string key, string name )
		{
			AssetBundleRequest	request		= Get( key );
			return request.assetbundleResult.LoadPackedObject( name ) as GameObject;
		}

		public void LoadPackedGameObjectAsync( string key, string name, AsyncLoadedObjectCallback callback )
		{
			AssetBundleRequest	request		= Get( key );
			request.assetbundleResult.LoadPackedObjectAsync( name, callback );
		}

		/// <summary>
		/// A packed type returns only its folder, so every id of that type maps to one key and one
		/// download.
		/// </summary>
		private string GetHashKey( Type type, int id )
		{
			DlcData dlcData		= mDlcDataTable[ (int)type ];
			if( dlcData.mPacked ) {
				return dlcData.mPath;
			}

			return dlcData.mPath + "/" + dlcData.mFilePrefix + id.ToString( dlcData.mFormat );
		}

		private string GetHashKey( Type type, string filename )
		{
			DlcData dlcData		= mDlcDataTable[ (int)type ];

			return dlcData.mPath + "/" + filename;
		}

		/// <summary>
		/// Maps the category from Constants.GetIdType to a Type; any other category stays COUNT,
		/// which has no table entry, so callers that index mDlcDataTable with it throw
		/// IndexOutOfRangeException.
		/// </summary>
		private Type GetDlcType( int id )
		{
			int idType = Constants.GetIdType( id );
			Type type = DLCManager.Type.COUNT;

			switch( idType )
			{
			case 30:
				type =  DLCManager.Type.TEX_CHARACTER_D6;
				break;
			case 31:
				type = DLCManager.Type.TEX_CHARACTER_THUMB_D6;
				break;
			case 32:
				type = DLCManager.Type.TEX_CHARACTER_MILEAGE_D6;
				break;
			case 40:
				type = DLCManager.Type.TEX_CHAO_D6;
				break;
			case 41:
				type = DLCManager.Type.TEX_CHAO_THUMB_D6;
				break;
			case 42:
				type = DLCManager.Type.ASSET_BUNDLE_CHAO3D;
				break;
			case 10:
			case 11:
			case 12:
			case 13:
			case 14:
			case 20:
			case 21:
			case 22:
				type = DLCManager.Type.TEX_ITEM_D6;
				break;
			case 90:
			case 91:
			case 92:
				type = DLCManager.Type.TEX_OTHER_D6;
				break;
			case 50:
				type = DLCManager.Type.TEX_NOTICE_D6;
				break;
			case 51:
				type = DLCManager.Type.TEX_MILEAGE_ROAD_D6;
				break;
			}

			return type;
		}
		
		/// <summary>
		/// Takes a snapshot of the current keys and starts an empty exclusion list; Pop later
		/// unloads keys loaded after this point.
		/// </summary>
		public void Push()
		{
			mPushDic	= new Dictionary<string, OneDlcReqInfo>( mInfoDic );
			mPushUnloadExcludingList = new ArrayList();
		}

		/// <summary>
		/// Ignored unless Push has been called and Pop has not run since.
		/// </summary>
		public void AddExcludingListForPushUnload( string key )
		{
			if( null == mPushUnloadExcludingList ) {
				return;
			}
			mPushUnloadExcludingList.Add( key );
		}

		/// <summary>
		/// Does nothing without a prior Push. Keys present at Push time are kept, as are excluded
		/// ones; afterwards the snapshot and exclusion list are dropped, so a second Pop does
		/// nothing.
		/// </summary>
		public void Pop()
		{
			if( null == mPushDic ) {
				return;
			}

			foreach( KeyValuePair<string, OneDlcReqInfo> pair in mInfoDic ) {
				OneDlcReqInfo info		= null;
				if( mPushDic.TryGetValue( pair.Key, out info ) ) {
				}
				else {
					if( mPushUnloadExcludingList.Contains( pair.Key ) ) {	// アンロード除外リストに含まれている場合はスルー
						continue;
					}
					
					// ここでアンロード
					mRemoveList.Add( pair.Key );
				}
			}

			// 巡回中にDictionaryの中身を変更できないので、ここで消しておく
			int count = mRemoveList.Count;
			for( int i = 0 ; i < count; i++ ) {
				string key = mRemoveList[i] as string;
				Unload( key );
			}

			mRemoveList.Clear();
			mPushUnloadExcludingList.Clear();
			mPushUnloadExcludingList	= null;
			mPushDic.Clear();
			mPushDic	= null;
		}

		/// <summary>
		/// ダウンロード処理をｷｬﾝｾﾙする
		/// </summary>
		public void Cancel()
		{
			AssetBundleManager.Instance.Cancel();
		}

		/// <summary>
		/// ダウンロード処理がｷｬﾝｾﾙされたか
		/// </summary>
		public bool IsCanceled()
		{
			return AssetBundleManager.Instance.IsCanceled();
		}

		/// <summary>
		/// ダウンロード処理がｷｬﾝｾﾙ要求を受けたか
		/// </summary>
		public bool IsCancelRequest()
		{
			return AssetBundleManager.Instance.IsCancelRequest();
		}

		/// <summary>
		/// 参照カウンター付きのロード
		/// </summary>
		public static bool LoadWithRefCnt( int id, DidDownloadSuccess success, DidDownloadFailure failure )
		{
			bool returnVal	= false;

			DlcInfo info	= null;
			if( IsExistDlcInfo( id, out info ) ) {
			}
			else {
				info	= new DlcInfo();
				info.Reset( id );
				mDlcInfoList.Add( info );
			}

			returnVal	= info.LoadWithRefCnt( success, failure );

			return returnVal;
		}

		/// <summary>
		/// 情報のアンロード
		/// </summary>
		public static bool UnloadWithRefCnt( int id )
		{
			DlcInfo info	= null;
			if( IsExistDlcInfo( id, out info ) ) {
				if( info.UnloadWithRefCnt() ) {
					mDlcInfoList.Remove( info );
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Unloads regardless of the count; an entry with no key returns early without reaching
		/// ResetIgnoreRefCnt, so the Remove here is what takes it out of the list.
		/// </summary>
		public static void UnloadIgnoreRefCnt( int id )
		{
			DlcInfo info		= null;
			if( IsExistDlcInfo( id, out info ) ) {
				info.UnloadIgnoreRefCnt();
				mDlcInfoList.Remove( info );
			}
		}

		public static void AllUnloadIgnoreRefCnt()
		{
			DlcInfo[] infos	= mDlcInfoList.ToArray();
			int count	= infos.Length;
			for( int i = 0; i < count; ++i ) {
				DlcInfo info	= infos[i];
				if( null != info ) {
					// UnloadIgnoreRefCnt can remove entries from mDlcInfoList through
					// ResetIgnoreRefCnt, so this loop runs over a copy of the list.
					info.UnloadIgnoreRefCnt();
				}
			}

			mDlcInfoList.Clear();
		}

		/// <summary>
		/// Removes only the first DlcInfo whose key matches; the break is needed because Remove
		/// shifts the list while count stays cached.
		/// </summary>
		private static void ResetIgnoreRefCnt( string dlcKey )
		{
			int count	= mDlcInfoList.Count;
			for( int i = 0; i < count; ++i ) {
				DlcInfo info	= mDlcInfoList[i];
				if( null != info ) {
					if( info.DlcKey.Equals( dlcKey ) ) {
						mDlcInfoList.Remove( info );
						break;
					}
				}
			}
		}

		/// <summary>
		/// Linear search returning the first entry with the id.
		/// </summary>
		private static bool IsExistDlcInfo( int id,  out DlcInfo dlcInfo )
		{
			dlcInfo		= null;
			int count	= mDlcInfoList.Count;
			for( int i = 0; i < count; ++i ) {
				DlcInfo info	= mDlcInfoList[i];
				if( null != info ) {
					if( info.Id == id ) {
						dlcInfo	= info;
						break;
					}
				}
			}

			return !( null == dlcInfo );
		}

		/// <summary>
		/// Keyed by hash key; each value is the request info for one download.
		/// </summary>
		private Dictionary<string, OneDlcReqInfo> mInfoDic;
		private Dictionary<string, OneDlcReqInfo> mPushDic;
		private ArrayList mPushUnloadExcludingList;
		/// <summary>
		/// Scratch list of keys to unload, filled and cleared within one call.
		/// </summary>
		private ArrayList mRemoveList;

		/// <summary>
		/// Indexed by (int)Type.
		/// </summary>
		private static DlcData[] mDlcDataTable;
		private static string ATLAS_TEXTURE_PATH;			// ファイルパスが長くなるので定数で作っておく

		private static DLCManager mInstance;

		/// <summary>
		/// Static so the static reference-count methods work without an instance, shared by all
		/// callers.
		/// </summary>
		private static List<DlcInfo> mDlcInfoList;

	}
}
