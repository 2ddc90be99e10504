namespace Belletra
{
	/// <summary>
	/// CSVリーダ.
	/// </summary>
	public abstract class CsvBase {
		// ロードしたかどうか.
		private bool mIsLoaded;
		// 失敗したかどうか.
		private bool mIsFailed;

		// CSVを格納.
		private System.Collections.ArrayList mCsvList;
		
        
		private string mLoadUrl;


		/// <summary>
		/// mIsFailed starts false by default, so a fresh instance reports neither loaded nor
		/// failed.
		/// </summary>
		public CsvBase() {
			mCsvList = null;
			mIsLoaded = false;	// もちろんロードされていない.
		}

		/// <summary>
		/// CSVを取得.
		/// </summary>
		protected System.Collections.ArrayList CsvList
		{
			get
			{
				return mCsvList;
			}
		}

		/// <summary>
		/// データを持っているかどうか.
		/// true:持っていない.false:持っている.
		/// </summary>
		public bool isEmpty
		{
			get
			{
				if (mCsvList == null) {
					return true;	// 持っていない
				}
				// 中身を持っているかが問題
				if (mCsvList.Count == 0) {
					return true;	// 持っていない
				}
				return false;	// 持っている
			}
		}

		/// <summary>
		/// ロード完了かどうか.
		/// </summary>
		public bool IsLoaded
		{
			get
			{
				return mIsLoaded;
			}
		}

		/// <summary>
		/// 失敗したかどうか.
		/// </summary>
		public bool isFailed
		{
			get
			{
				return mIsFailed;
			}
		}


		/// <summary>
		/// 読み込んだ csvから中身を取得.
		/// </summary>
		protected System.Collections.ArrayList GetList(int index)
		{
			return (System.Collections.ArrayList)mCsvList[index];
		}

		/// <summary>
		/// 読み込み.
		/// </summary>
		public void Load()
		{
			mIsLoaded = false;
			mIsFailed = false;
			// Both flags are cleared first, so callers polling IsLoaded wait for this request.
			mLoadUrl = Env.MakeFileURL(GetFileName(), true, Env.IsUseCdnAboutBasicFile());
			Belletra.AssetBundleManager.Instance.Request(
				mLoadUrl,
				null,
				0,
				AssetBundleRequest.Type.OTHER,
				DidDownloadSuccess,
				DidDownloadFailure,
				false);
        }
        /// <summary>
        /// 強制読み込み.
        /// </summary>
        public void LoadDefault()
        {
            mIsLoaded = false;
            mIsFailed = false;
            mLoadUrl = Env.MakeFileURL(GetDefaultFileName(), true, Env.IsUseCdnAboutBasicFile());
            Belletra.AssetBundleManager.Instance.Request(
                mLoadUrl,
                null,
                0,
                AssetBundleRequest.Type.OTHER,
                DidDownloadSuccess,
                DidDownloadFailure,
                false);
        }

		/// <summary>
		/// 成功。
		/// </summary>
		private void DidDownloadSuccess(AssetBundleResult result)
		{
			if (!result.isValid)
			{	// ダウンロードサイズが0だった。
				// Empty download: marked loaded and failed, like a download failure.
				Belletra.AssetBundleManager.Instance.Unload(mLoadUrl, true);
				mIsLoaded = true;
				mIsFailed = true;
				return;
			}

			mIsLoaded = true;
			mIsFailed = false;

			// CSVに変換する構造配列
			if (mCsvList != null)
			{	// 過去に読み込んでいたらクリア.
				mCsvList.Clear();
			}
			// Returns null for null bytes, so DoSuccess must cope with an empty list.
			mCsvList = CsvReader.LoadCsvFromBytes(result.bytes);

			// 後処理
			DoSuccess();

			Belletra.AssetBundleManager.Instance.Unload(mLoadUrl, true);
		}

		/// <summary>
		/// 失敗。
		/// </summary>
		private void DidDownloadFailure(AssetBundleResult result)
		{
			// Failure still sets IsLoaded, so callers must check isFailed as well.
			mIsLoaded = true;
			mIsFailed = true;
		}


        /// <summary>
        /// ファイル名.
        /// </summary>
        abstract protected string GetFileName();
        /// <summary>
        /// O. 初期ファイル名
        /// </summary>
        abstract protected string GetDefaultFileName();

		abstract protected string GetFileInfoKey(); 

		/// <summary>
		/// 成功.
		/// </summary>
		abstract protected void DoSuccess();
	}
}
