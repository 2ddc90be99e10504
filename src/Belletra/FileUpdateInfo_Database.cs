/*
 * Refreshes the database through DbManager. DoBegin asks for a fresh download, and DoUpdate,
 * polled each frame, switches once to the default download on failure and reports done when
 * DbManager says it has loaded.
 */
namespace Belletra
{
    /// <summary>
    /// データベースの更新情報.
    /// </summary>
    internal sealed class FileUpdateInfo_Database : FileUpdateInfoBase
    {
        private bool m_isLoadDefault;


        /// <summary>
        /// ctor.
        /// </summary>
        public FileUpdateInfo_Database()
            : base(Constants.FILE_DATABASE)
        {
        }

        /// <summary>
        /// 開始したとき.
        /// </summary>
        public override void DoBegin()
        {
            this.m_isLoadDefault = false;
            DbManager.Instance.ReDownload();
        }

        /// <summary>
        /// 更新したとき.
        /// </summary>
        public override bool DoUpdate()
        {
            // 失敗したらデフォルトを取得.
            if (DbManager.Instance.IsFailed && !this.m_isLoadDefault)
            {
                this.m_isLoadDefault = true;
                // m_isLoadDefault limits this fallback to one attempt per DoBegin; if the default
                // also fails, IsFailed stays set and is copied into isFailed.
                DbManager.Instance.DefaultDownload();
            }

            if (!DbManager.Instance.IsLoaded)
            {
                return false;
            }

            this.isFailed = DbManager.Instance.IsFailed;
            return true;
        }
    }
}
