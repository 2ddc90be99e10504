// ------------------------------------------------------------------
/**
 *  CSVマネージャ
 */
// ------------------------------------------------------------------
using System.Collections.Generic;

namespace Belletra
{
    /// <summary>
    /// CSVマネージャ.
    /// </summary>
    public class CsvManager
    {
        /// <summary>
        /// 管理対象のコントローラー.
        /// </summary>
        private Dictionary<string, CsvBase> mDicCsvController;

        /// <summary>
        /// 生成と同時に管理対象のインスタンスも生成します.
        /// </summary>
        private CsvManager()
        {
            // The instance is published before the controllers are built, so Instance is already
            // non-null while this constructor runs.
            mInstance = this;
            DebugLog.AddGroup("CSV");

            //------------------
            // コントローラの生成

            mDicCsvController = new Dictionary<string, CsvBase>();
            
			// アセットバンドル更新リスト.
			mDicCsvController.Add(Constants.FILE_UPDATE_LIST, new CsvFileUpdate());

            // アプリケーション関係定数.
            mDicCsvController.Add(Constants.FILE_APP_PARAM, new CsvAppParam());
        }
        /// <summary>
        /// Stays null until Create is called.
        /// </summary>
        private static CsvManager mInstance = null;

        /// <summary>
        /// シングルトン アクセサ.
        /// </summary>
        public static CsvManager Instance
        {
            get
            {
                // Returns null until Create has run.
                return mInstance;
            }
        }

        /// <summary>
        /// 生成.
        /// </summary>
        public static void Create()
        {
            // Later calls keep the first instance, so the controllers are built only once.
            if (mInstance == null)
            {
				mInstance = new CsvManager();
            }
        }

		/// <summary>
		/// ファイル更新情報.
		/// </summary>
		public CsvFileUpdate GetFileUpdate()
		{
			// Both keys are added in the constructor, so this lookup and the cast succeed once
			// Create has run.
			return (CsvFileUpdate)mDicCsvController[Constants.FILE_UPDATE_LIST];
		}
			
        /// <summary>
        /// アプリケーション関係定数.
        /// </summary>
        public CsvAppParam GetAppParam()
        {
            return (CsvAppParam)mDicCsvController[Constants.FILE_APP_PARAM];
        }

		/// <summary>
		/// 更新するファイル情報.
		/// </summary>
		public CsvFileUpdateInfo GetFileUpdateInfo(string keyFileName)
		{
			// Returns null when the list has not loaded yet or does not contain the key.
			return GetFileUpdate().GetInfo(keyFileName);
		}
		
		/// <summary>
		/// ファイル更新リスト読込開始.
		/// </summary>
		public void LoadFileUpdate()
		{
			// まずアセットバンドルリストを取得
			GetFileUpdate().Load();
		}
		/// <summary>
		/// ファイル更新リスト.
		/// </summary>
		public bool IsLoadedFileUpdate()
		{
			// IsLoaded becomes true after both success and failure, so callers must check isFailed
			// to tell them apart.
			return GetFileUpdate().IsLoaded;
		}
		/// <summary>
		/// ファイル更新リスト.
		/// </summary>
		public bool IsExistFileUpdateInfo(string keyFileName)
		{
			// CSVには無い
			if(GetFileUpdateInfo(keyFileName) == null)
            {
				// A missing key and a list that has not loaded yet look the same from here.
				return false;
			}
			return true;
		}
    }
}
