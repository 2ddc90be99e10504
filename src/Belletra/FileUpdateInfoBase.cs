/*
 * Refreshes one data file. Begin decides whether to start a download, and Update is then polled
 * until the subclass reports it finished, after which the saved current version is raised to the
 * newest one. Begin calls SetupVersionInfo first, so subclasses can resolve their version entry
 * there. It starts DoBegin when the version info reports a newer version, when the subclass forces
 * it, or when the caller forces it. Subclasses set isFailed when DoUpdate completes.
 */
namespace Belletra
{
    /// <summary>
    /// ファイル別アップデート情報基底.
    /// Xmlやtxtなどデータ系ファイルの更新に使用.
    /// シーン遷移直前に実施.
    /// </summary>
    public abstract class FileUpdateInfoBase
    {
        private FileVersionInfo mVersionInfo = null;


        /// <summary>
        /// ctor.
        /// </summary>
        /// <param name="key">Key.</param>
        public FileUpdateInfoBase(string key)
        {
            // Takes the shared entry for key from FileVersionManager, which must already be
            // created; an unknown key gives null.
            this.mVersionInfo = FileVersionManager.Instance.GetInfo(key);
        }

        /// <summary>
        /// ctor.
        /// </summary>
        public FileUpdateInfoBase()
        {
            // Leaves the version info unset for subclasses that assign it in SetupVersionInfo;
            // Begin dereferences it, so it must be set by then.
            this.mVersionInfo = null;
        }
        
        //====================================================================================================
        // プロパティ.
        //====================================================================================================

        /// <summary>
        /// ダウンロードが失敗したかどうか.
        /// </summary>
        public bool isFailed { get; protected set; }

        /// <summary>
        /// このファイルのバージョン情報.
        /// </summary>
        public FileVersionInfo versionInfo
        {
            get { return this.mVersionInfo; }
            protected set { this.mVersionInfo = value; }
        }

        //====================================================================================================
        // 公開メソッド.
        //====================================================================================================

        /// <summary>
        /// 取得開始.
        /// </summary>
        public bool Begin(bool forceUpdate)
        {
            // Cleared on each start so a failure from an earlier run does not carry over.
            this.isFailed = false;

            // データを生成する前に最初に一回実行する.
            this.SetupVersionInfo();

            // 新しいバージョンがあった.
            if (this.mVersionInfo.IsUpdate())
            {
                this.DoBegin();
                return true;
            }

            // 強制更新(アップデートリストが無い時).
            if (this.IsForceUpdate() || forceUpdate)
            {
                this.DoBegin();
                return true;
            }
            
            // Nothing was started, so the caller moves on without polling Update and the saved
            // version stays as it is.
            return false;
        }

        /// <summary>
        /// 更新処理.
        /// </summary>
        public bool Update()
        {
            // DoUpdate returning true means completion, whether or not it set isFailed, and either
            // way the newest version is saved as current.
            if (this.DoUpdate())
            {
                // 更新完了した時.
                this.mVersionInfo.UpdateCurrentVersion();
                return true;
            }
            return false;
        }

        /// <summary>
        /// 強制更新の判定.
        /// アップデートリストが無い時.
        /// </summary>
        protected virtual bool IsForceUpdate()
        {
            // By default nothing forces an update; subclasses override this when their data is
            // missing.
            return false;
        }

        /// <summary>
        /// ユーザーが定義できるメソッド.
        /// データ生成前に行う処理.
        /// </summary>
        protected virtual void SetupVersionInfo()
        {
        }

        //====================================================================================================
        // 抽象メソッド.
        //====================================================================================================

        /// <summary>
        /// 開始したとき.
        /// </summary>
        public abstract void DoBegin();

        /// <summary>
        /// 更新したとき.
        /// </summary>
        public abstract bool DoUpdate();
    }
}
