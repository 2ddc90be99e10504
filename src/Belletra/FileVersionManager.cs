/*
 * Keeps one FileVersionInfo per data file, keyed by a file constant, in a singleton created on
 * first Create and shared with the file refreshers. The constructor registers six files with a
 * default version of zero, which each entry replaces with its saved PlayerPrefs value when one
 * exists. Later Set calls for a known key record a new server version instead of adding an entry.
 */
using System.Collections.Generic;


namespace Belletra
{
    /// <summary>
    /// ファイル別バージョン情報の管理クラス.
    /// </summary>
    public class FileVersionManager
    {
        // singleton.
        private static FileVersionManager mInstance = null;


        private Dictionary<string, FileVersionInfo> mDic = null;


        /// <summary>
        /// ctor.
        /// </summary>
        public FileVersionManager()
        {
            this.mDic = new Dictionary<string, FileVersionInfo>();
            this.Set(Constants.FILE_DATABASE,       0);
            this.Set(Constants.FILE_MESSAGE,        0);
            this.Set(Constants.FILE_UPDATE_LIST,    0);
            this.Set(Constants.FILE_INSTALL_BASIC,  0);
            this.Set(Constants.FILE_INSTALL_UPDATE, 0);
            this.Set(Constants.FILE_APP_PARAM,      0);
        }

        /// <summary>
        /// singleton instance.
        /// </summary>
        public static FileVersionManager Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// 生成.
        /// </summary>
        public static void Create()
        {
            if (mInstance == null)
            {
                mInstance = new FileVersionManager();
            }
        }

        /// <summary>
        /// バージョンを登録.
        /// 登録済みなら最新バージョンとして設定.
        /// </summary>
        public void Set(string key, int version)
        {
            FileVersionInfo info = null;
            if (this.mDic.TryGetValue(key, out info))
            {
                // A known key keeps its saved current version and takes only a new newest version,
                // with the server name set to empty.
                info.SetNewVersion(version, string.Empty);
            }
            else
            {
                // An unknown key adds an entry whose two versions come from PlayerPrefs, with
                // version used only when nothing is saved.
                this.mDic.Add(key, new FileVersionInfo(key, version));
            }
        }

        /// <summary>
        /// バージョン情報を取得.
        /// </summary>
        public FileVersionInfo GetInfo(string key)
        {
            FileVersionInfo info;
            if (this.mDic.TryGetValue(key, out info))
            {
                return info;
            }
            // Unknown keys give null rather than throwing.
            return null;
        }

        /// <summary>
        /// デバッグ用.全てのバージョンをリセット.
        /// </summary>
        public void ResetAllVersion()
        {
            foreach (FileVersionInfo info in this.mDic.Values)
            {
                // Each entry's saved version is set to zero and written to PlayerPrefs.
                info.ResetCurrentVersion();
            }
        }
    }
}
