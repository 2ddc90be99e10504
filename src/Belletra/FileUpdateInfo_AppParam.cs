/*
 * Refreshes the app parameter CSV. A download is forced when the loaded table is empty; DoBegin
 * starts the load through CsvManager, and on failure polling falls back once to the default data
 * before reporting completion. Its version entry is looked up in SetupVersionInfo, just before
 * each Begin, rather than in the constructor.
 */
namespace Belletra
{
    /// <summary>
    /// アプリパラメータの更新情報.
    /// </summary>
    internal sealed class FileUpdateInfo_AppParam : FileUpdateInfoBase
    {
        /// <summary>
        /// Set after the one fallback to default data, so a repeated failure does not restart it on
        /// every poll.
        /// </summary>
        private bool m_isLoadDefault;


        /// <summary>
        /// ctor.
        /// </summary>
        public FileUpdateInfo_AppParam()
        {
        }

        /// <summary>
        /// 強制更新の判定.
        /// パラメータが無い時.
        /// </summary>
        protected override bool IsForceUpdate()
        {
            CsvAppParam csv = CsvManager.Instance.GetAppParam();
            return csv.isEmpty;
        }

        /// <summary>
        /// 開始したとき.
        /// </summary>
        public override void DoBegin()
        {
            this.m_isLoadDefault = false;
            CsvManager.Instance.GetAppParam().Load();
        }

        /// <summary>
        /// 更新したとき.
        /// </summary>
        public override bool DoUpdate()
        {
            CsvAppParam csv = CsvManager.Instance.GetAppParam();

            // 失敗したらデフォルトを取得.
            if (csv.isFailed && !this.m_isLoadDefault)
            {
                this.m_isLoadDefault = true;
                csv.LoadDefault();
            }

            if (!csv.IsLoaded)
            {
                return false;
            }

            // Completion is reported even after a failure; isFailed tells the manager to stop the
            // run.
            this.isFailed = csv.isFailed;
            return true;
        }

        /// <summary>
        /// データ生成前にバージョン情報を設定.
        /// </summary>
        protected override void SetupVersionInfo()
        {
            this.versionInfo = FileVersionManager.Instance.GetInfo(Constants.FILE_APP_PARAM);
        }
    }
}
