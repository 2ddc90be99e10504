/*
 * Refreshes the update list CSV held by CsvManager. A download is forced when that list is empty,
 * and polling retries once with the default data on failure before reporting done.
 */
namespace Belletra
{
    /// <summary>
    /// アップデートリストの更新情報.
    /// </summary>
    internal sealed class FileUpdateInfo_UpdateList : FileUpdateInfoBase
    {
        private bool m_isLoadDefault;


        /// <summary>
        /// ctor.
        /// </summary>
        public FileUpdateInfo_UpdateList()
            : base(Constants.FILE_UPDATE_LIST)
        {
        }

        /// <summary>
        /// 強制更新の判定.
        /// アップデートリストが無い時.
        /// </summary>
        protected override bool IsForceUpdate()
        {
            CsvFileUpdate csv = CsvManager.Instance.GetFileUpdate();
            // An empty list forces a download even when the saved version is current, through the
            // check in the base class Begin.
            return csv.isEmpty;
        }

        /// <summary>
        /// 開始したとき.
        /// </summary>
        public override void DoBegin()
        {
            this.m_isLoadDefault = false;
            CsvManager.Instance.LoadFileUpdate();
        }

        /// <summary>
        /// 更新したとき.
        /// </summary>
        public override bool DoUpdate()
        {
            CsvFileUpdate csv = CsvManager.Instance.GetFileUpdate();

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

            // The result of the last attempt, which may be the default load, decides isFailed.
            this.isFailed = csv.isFailed;
            return true;
        }
    }
}
