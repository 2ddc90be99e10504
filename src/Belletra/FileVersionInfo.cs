/*
 * Holds one data file's pair of versions: the version already fetched, restored from PlayerPrefs,
 * and the newest version reported by the server. IsUpdate compares the two, and SetNewVersion
 * records the newest one. UpdateCurrentVersion copies the newest into the current version and
 * saves it, so the next launch starts from it.
 */
using System;


namespace Belletra
{
    /// <summary>
    /// ファイル別のバージョン情報.
    /// </summary>
    public class FileVersionInfo
    {
        private string mName;           // ファイル名.
        private string mServerName;     // サーバー側で認識してる固有名（バンドル名）.
        private int    mCurrentVersion; // 現在取得済みのバージョン.
        private int    mNewVersion;     // 最新のバージョン.
        private string mPrefKey;        // 現在のバージョンを`PlayerPrefs`に保存するキー.


        /// <summary>
        /// ctor.
        /// </summary>
        /// <param name="filename">Filename.</param>
        /// <param name="version">Version.</param>
        public FileVersionInfo(string filename, int version)
        {
            mName = filename;
            // The key is the file name with a FILE_VER_ prefix, so each file keeps its own saved
            // version.
            mPrefKey = "FILE_VER_" + mName;
            // Both versions start equal, taking the saved value or, when none is saved, the given
            // default. A new object therefore reports no update until SetNewVersion raises
            // mNewVersion; for example, with 3 saved and a server version of 5 set later, IsUpdate
            // becomes true.
            this.mNewVersion = this.mCurrentVersion = UnityEngine.PlayerPrefs.GetInt(mPrefKey, version);
        }

        //====================================================================================================
        // プロパティ.
        //====================================================================================================

        /// <summary>
        /// ファイル名.
        /// </summary>
        public string name
        {
            get { return this.mName; }
        }

        /// <summary>
        /// サーバー側で認識してる固有名（バンドル名）.
        /// </summary>
        public string serverName
        {
            get { return this.mServerName; }
        }

        /// <summary>
        /// 最新バージョン.
        /// </summary>
        public int newVersion
        {
            get { return this.mNewVersion; }
        }

        /// <summary>
        /// 現在取得済みのバージョン.
        /// </summary>
        public int currentVersion
        {
            get { return this.mCurrentVersion; }
        }

        /// <summary>
        /// ファイル名から特定するための文字列.
        /// </summary>
        public string prefKey
        {
            get { return this.mPrefKey; }
        }

        //====================================================================================================
        // 公開メソッド.
        //====================================================================================================

        /// <summary>
        /// 更新そのものの制御.
        /// </summary>
        /// <returns></returns>
        public bool IsUpdate()
        {
            // The test is strictly greater, so a server version equal to or below the current one,
            // such as 2 against 3, starts nothing.
            if (this.mNewVersion > this.mCurrentVersion)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 現在のバージョンを引き上げ.
        /// </summary>
        public void UpdateCurrentVersion()
        {
            this.mCurrentVersion = this.mNewVersion;
            UnityEngine.PlayerPrefs.SetInt(this.mPrefKey, this.mCurrentVersion);
            // Save writes the preferences to disk now rather than leaving it to the platform.
            UnityEngine.PlayerPrefs.Save();
        }

        /// <summary>
        /// サーバーから取得したバージョンを登録.
        /// </summary>
        public void SetNewVersion(int version, string serverName)
        {
            this.mNewVersion = version;
            // The server name is replaced too, so a call with an empty name clears it.
            this.mServerName = serverName;
        }

        /// <summary>
        /// デバッグ用.リセットしたい時に実行.
        /// </summary>
        public void ResetCurrentVersion()
        {
            // Zero makes IsUpdate true for any positive newest version; mNewVersion is left as it
            // is.
            this.mCurrentVersion = 0;
            UnityEngine.PlayerPrefs.SetInt(this.mPrefKey, this.mCurrentVersion);
            UnityEngine.PlayerPrefs.Save();
        }
    }
}
