/*
 * Runs the per-file refreshes one after another, driven by Update called each frame. It holds one
 * refresher per data file in a dictionary and walks its values with an enumerator. BeginUpdateList
 * visits only the update list refresher, and BeginOther visits all the others. For each entry, the
 * Begin step either starts a download and switches to polling or skips to the next entry, and the
 * Update step polls until that refresher finishes. A failed refresher ends the run early with
 * isFinished true and isCompleted false; a run that reaches the end sets both true.
 */
using System.Collections.Generic;


namespace Belletra
{
    /// <summary>
    /// ファイル更新情報のControllerクラス.
    /// </summary>
    public class FileUpdateManager
    {
        /// <summary>
        /// Phase of the current refresher: Begin decides whether to start it, and Update polls it.
        /// </summary>
        private enum Step
        {
            Begin,
            Update,
        }


        // singleton.
        private static FileUpdateManager mInstance = null;


        private Dictionary<string, FileUpdateInfoBase> mDicUpdate = null;
        /// <summary>
        /// Chooses which refreshers Next stops at: only the update list when true, all the others
        /// when false.
        /// </summary>
        private bool                       mIsUpdatingUpdateList = false;
        private bool                       mIsCompleted = false;
        private bool                       mIsFinished = false;
        private bool                       mIsForceUpdate = false;
        /// <summary>
        /// Enumerator over mDicUpdate.Values; null means no run is active and Update returns at
        /// once.
        /// </summary>
        private System.Collections.IEnumerator mCurrentInfo = null;
        /// <summary>
        /// Starts at Begin as the enum default and is set back to Begin after each refresher
        /// completes, so every new run starts there.
        /// </summary>
        private Step                       mStep;


        /// <summary>
        /// ctor.
        /// </summary>
        public FileUpdateManager()
        {
            this.Initialize();
        }


        /// <summary>
        /// singleton instance.
        /// </summary>
        public static FileUpdateManager Instance
        {
            get { return mInstance; }
        }
        
        /// <summary>
        /// 完了したかどうか.
        /// </summary>
        public bool isCompleted
        {
            get { return this.mIsCompleted; }
        }

        /// <summary>
        /// 完了かファイルの失敗で中断したかどうか.
        /// </summary>
        public bool isFinished
        {
            get { return this.mIsFinished; }
        }

        /// <summary>
        /// 生成.
        /// </summary>
        public static void Create()
        {
            // Instance stays null until this runs; a second call keeps the first instance.
            if (mInstance == null)
            {
                mInstance = new FileUpdateManager();
            }
        }

        public void Initialize()
        {
            // Builds fresh refreshers. Three of the four look up their version entry in their
            // constructor, so FileVersionManager must already exist.
            mDicUpdate = new Dictionary<string, FileUpdateInfoBase>();
            mDicUpdate.Add(Constants.FILE_APP_PARAM,    new FileUpdateInfo_AppParam());
            mDicUpdate.Add(Constants.FILE_UPDATE_LIST,  new FileUpdateInfo_UpdateList());
            mDicUpdate.Add(Constants.FILE_DATABASE,     new FileUpdateInfo_Database());
            mDicUpdate.Add(Constants.FILE_MESSAGE,      new FileUpdateInfo_MessageCommon());
            this.mIsCompleted = false;
            this.mIsFinished = false;
            this.mCurrentInfo = null;
        }

        /// <summary>
        /// アップデート開始.
        /// </summary>
        public void BeginOther()
        {
            this.BeginOther(false);
        }

        /// <summary>
        /// アップデート開始.
        /// </summary>
        public void BeginOther(bool forceUpdate)
        {
            // Each start uses a fresh enumerator and calls Next to land on the first matching
            // refresher before the first Update.
            this.mCurrentInfo = this.mDicUpdate.Values.GetEnumerator();
            this.mIsUpdatingUpdateList = false;
            this.mIsCompleted = false;
            this.mIsFinished = false;
            this.mIsForceUpdate = forceUpdate;
            // If no refresher matches, Next ends the run at once with isCompleted true.
            this.Next(false);
        }

        /// <summary>
        /// アップデートリストの更新開始.
        /// </summary>
        public void BeginUpdateList()
        {
            this.BeginUpdateList(false);
        }

        /// <summary>
        /// アップデートリストの更新開始.
        /// </summary>
        public void BeginUpdateList(bool forceUpdate)
        {
            this.mCurrentInfo = this.mDicUpdate.Values.GetEnumerator();
            this.mIsUpdatingUpdateList = true;
            this.mIsCompleted = false;
            this.mIsFinished = false;
            this.mIsForceUpdate = forceUpdate;
            this.Next(false);
        }

        /// <summary>
        /// アップデート処理.
        /// </summary>
        public void Update()
        {
            if (this.mCurrentInfo == null)
            {
                return;
            }

            if (this.mIsFinished)
            {
                return;
            }

            // Current is valid here because Next keeps mCurrentInfo non-null only while it is
            // positioned on a matching entry.
            FileUpdateInfoBase info = (FileUpdateInfoBase)this.mCurrentInfo.Current;
            switch (this.mStep)
            {
                case Step.Begin:
                    {
                        // A refresher with nothing to do is skipped, and the next one's Begin runs
                        // on the following frame.
                        if (info.Begin(this.mIsForceUpdate))
                        {
                            this.mStep = Step.Update;
                        }
                        else
                        {
                            this.Next(false);
                        }
                    }
                    break;

                case Step.Update:
                    {
                        // Update returns true once the refresher is done; its isFailed then
                        // decides whether the run continues or stops.
                        if (info.Update())
                        {
                            // 更新完了.

                            // チェック.
                            this.Next(info.isFailed);
                            // Reset after Next so the next refresher starts with its Begin step.
                            this.mStep = Step.Begin;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 次のタイトルへ.
        /// </summary>
        private void Next(bool currentFailed)
        {
            // Only a success advances the enumerator; a failure falls straight through to the end
            // of the run.
            if (!currentFailed)
            {
                // リストの取得.
                while (this.mCurrentInfo.MoveNext())
                {
                    // Entries not wanted in this mode are passed over. For example, BeginOther
                    // skips the update list refresher and stops at each of the other three in
                    // turn.
                    if (this.mIsUpdatingUpdateList)
                    {
                        // アップデートリストの取得.
                        if (this.mCurrentInfo.Current is FileUpdateInfo_UpdateList)
                        {
                            return;
                        }
                    }
                    else
                    {
                        // アップデートリスト以外.
                        if (!(this.mCurrentInfo.Current is FileUpdateInfo_UpdateList))
                        {
                            return;
                        }
                    }
                }
            }

            // 終了.
            this.mIsUpdatingUpdateList = false;
            // Reached when the enumerator is exhausted or the current refresher failed; isFinished
            // marks both cases, isCompleted only the first.
            this.mIsCompleted = !currentFailed;
            this.mIsFinished = true;
            // Clearing the enumerator makes later Update calls return at once until another run
            // starts.
            this.mCurrentInfo = null;
            this.mIsForceUpdate = false;
        }
    }
}
