/*
 * Refreshes the shared message strings through the LanguageStrings component on the scene object
 * named Global State, which is found on the first Begin and kept. Polling falls back once to the
 * default string file on failure and finishes when the strings report loaded.
 */
namespace Belletra
{
    /// <summary>
    /// 共通メッセージの更新情報.
    /// </summary>
    internal sealed class FileUpdateInfo_MessageCommon : FileUpdateInfoBase
    {
        private bool            m_isLoadDefault;
        private LanguageStrings mLanguageStrings;


        /// <summary>
        /// ctor.
        /// </summary>
        public FileUpdateInfo_MessageCommon()
            : base(Constants.FILE_MESSAGE)
        {
        }

        /// <summary>
        /// 開始したとき.
        /// </summary>
        public override void DoBegin()
        {
            if (null == this.mLanguageStrings)
            {
                // Find returns null if no such object exists; the component is cached so later
                // runs skip the search.
                UnityEngine.GameObject obj = UnityEngine.GameObject.Find("Global State");
                this.mLanguageStrings = obj.GetComponent<LanguageStrings>();
            }
            this.m_isLoadDefault = false;
            this.mLanguageStrings.ReloadStringFileFromServer();
        }

        /// <summary>
        /// 更新したとき.
        /// </summary>
        public override bool DoUpdate()
        {
            // With no component nothing was started, so the step counts as finished with isFailed
            // left false as Begin set it.
            if (null == this.mLanguageStrings)
            {
                return true;
            }

            // 失敗したらデフォルトを取得.
            if (this.mLanguageStrings.IsFailed && !this.m_isLoadDefault)
            {
                this.m_isLoadDefault = true;
                this.mLanguageStrings.ReloadStringDefaultFileFromServer();
            }

            if (!this.mLanguageStrings.IsLoaded)
            {
                return false;
            }

            this.isFailed = this.mLanguageStrings.IsFailed;
            return true;
        }
    }
}
