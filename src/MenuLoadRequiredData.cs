/*
 * Runs a download sequence, one step per frame, that fetches an update list and then data files.
 * It starts from a "LoadRequiredData" event and ends by raising "OnFinishedLoadingRequiredData".
 * Begin stores the request, asks FileVersionManager whether versions changed, and sets mStep.
 * Update then calls one Step method per frame; each one either starts FileUpdateManager work or
 * polls it, then advances mStep. A foreground run shows this object's GuiTrigger and disables
 * every other UI camera under the UI root until it ends. DoEnd always reports the outcome and
 * returns the state to idle.
 */
using UnityEngine;
using System.Collections.Generic;
using Belletra;

/// <summary>
/// メニュー内でリソースのダウンロードを行う
/// 個別にやらずこれを一つ挟んでやりたいと思ったら、ここに書く
/// </summary>
public class MenuLoadRequiredData : MonoBehaviour
{
    /// <summary>
    /// 対象
    /// </summary>
    public enum emTarget
    {
        /// <summary>
        /// The values are distinct bits, but the code compares them with ==, so each request is
        /// handled as exactly one of these three choices. All runs the list step and then the data
        /// step.
        /// </summary>
        List = 1 << 0,	//リストのみ
        Data = 1 << 1,  //データのみ
        All = 1 << 2,	//全部
    }

    /// <summary>
    /// 処理段階
    /// </summary>
    private enum emStep
    {
        /// <summary>
        /// None means idle, and Update does nothing in this state. DoEnd restores the UI only when
        /// the step is not None, which separates a real run from an immediate finish with nothing
        /// to update.
        /// </summary>
        None = 0,
        BeginGetList,
        EndGetList,
        BeginGetData,
        EndGetData,
    }

    // Inspecter
    [SerializeField]
    private UICamera	mUiCamera = null;

    /// <summary>
    /// 強制的にサーバからとってくる
    /// </summary>
    private bool		mIsForce = false;

    /// <summary>
    /// バックグラウンドで実行
    /// </summary>
    private bool mIsBackground = false;

    private emStep mStep = emStep.None;

    /// <summary>
    /// Counts finished requests. It is reported in the finish event before DoEnd increments it, so
    /// the first report carries 0.
    /// </summary>
    private int	mLoadCount = 0;
    /// <summary>
    /// Set from each request in Begin and reset to All after every finish.
    /// </summary>
    private emTarget mTarget;

    /// <summary>
    /// メニュー内のUIカメラ
    /// </summary>
    private List<UICamera>	mUiCameras = null;

    /// <summary>
    /// 終了イベントのパラメータ
    /// </summary>
    private object[] mParameter_5;

    // イベント監視対象
    private readonly string[] mInterestEvent =
	{
		"LoadRequiredData",
	};

    /// <summary>
    /// Appended to the base names to form the CSV file names looked up in CsvManager.
    /// </summary>
    private readonly string mFixExtension = ".bytes";

    void Awake()
    {
        mIsForce = false;
        mIsBackground = false;
        mLoadCount = 0;
        mStep = emStep.None;
        mUiCameras = new List<UICamera>(10);
        // Allocated once and refilled on every finish, so each finish event is passed this same
        // array instance.
        mParameter_5 = new object[5];
    }

    void Start()
    {
        // Cameras are collected only once here, so UI cameras created later are not disabled
        // during loading. Collected cameras that are later destroyed are skipped by the null check
        // in EnableOtherUIs.
        CollectUICameras();
        RegisterInterestEvent();
    }

    void OnDestroy()
    {
        UnregisterInterestEvent();
    }

    void Update()
    {
        // Each Begin step issues its call once and hands over to its End step, which polls until
        // FileUpdateManager reports finished.
        switch (mStep)
        {
        case emStep.BeginGetList:
            StepBeginGetList();
            break;
        case emStep.EndGetList:
            StepEndGetList();
            break;
        case emStep.BeginGetData:
            StepBeginGetData();
            break;
        case emStep.EndGetData:
            StepEndGetData();
            break;
        }
    }

    private void RegisterInterestEvent()
    {
        int count = mInterestEvent.Length;
        for (int i = 0; i < count; i++)
        {
            string eventName = mInterestEvent[i];
            EventDispatch.RegisterInterest(eventName, this);
        }
    }

    private void UnregisterInterestEvent()
    {
        int count = mInterestEvent.Length;
        for (int i = 0; i < count; i++)
        {
            string eventName = mInterestEvent[i];
            EventDispatch.UnregisterInterest(eventName, this);
        }
    }

    /// <summary>
    /// 読み込み終了を通知
    /// </summary>
    private void GenerateFinishLoading(bool isCompleted)
    {
        // The fixed order that listeners index into is: completed flag, target, finished-request
        // count, force flag, background flag.
        mParameter_5[0] = isCompleted;
        mParameter_5[1] = mTarget;
        mParameter_5[2] = mLoadCount;
        mParameter_5[3] = mIsForce;
        mParameter_5[4] = mIsBackground;
        EventDispatch.GenerateEvent("OnFinishedLoadingRequiredData", mParameter_5);
    }

    private bool SetVersionValue(string csvName, string versionDataName)
    {
        // The server version and file name from the CSV update info are stored as the new version
        // of the matching local entry, and that entry's IsUpdate result is returned.
        CsvFileUpdateInfo updateInfo = CsvManager.Instance.GetFileUpdateInfo(csvName);
        FileVersionInfo versionInfo = FileVersionManager.Instance.GetInfo(versionDataName);
        versionInfo.SetNewVersion(updateInfo.Version, updateInfo.ServerFileName);
        return versionInfo.IsUpdate();
    }

    private bool SetVersionValueForList()
    {
        FileVersionInfo versionInfo = FileVersionManager.Instance.GetInfo(Constants.FILE_UPDATE_LIST);
        int version = ServerParam.updateListVersion;
        // The version is padded to eight digits, e.g. version 123 gives FILE_UPDATE_LIST +
        // "_00000123.bytes".
        string fileName = Constants.FILE_UPDATE_LIST + "_" + version.ToString("d8") + ".bytes";
        versionInfo.SetNewVersion(version, fileName);
        return versionInfo.IsUpdate();
    }

    private bool SetVersionValueForData()
    {
        bool isUpdate = false;
        string csvName = string.Empty;
        string versionDataName = string.Empty;

        csvName = Constants.FILE_APP_PARAM + mFixExtension;
        versionDataName = Constants.FILE_APP_PARAM;
        // The non-short-circuit |= makes all five SetVersionValue calls run, so every entry
        // receives its new version even after an earlier one has reported an update.
        isUpdate |= SetVersionValue(csvName, versionDataName);

        csvName = Constants.FILE_DATABASE + mFixExtension;
        versionDataName = Constants.FILE_DATABASE;
        isUpdate |= SetVersionValue(csvName, versionDataName);

        // The message entry uses the first name in MessageData.mFileNameTable for the CSV lookup
        // but FILE_MESSAGE as its version key.
        csvName = MessageData.mFileNameTable[0] + mFixExtension;
        versionDataName = Constants.FILE_MESSAGE;
        isUpdate |= SetVersionValue(csvName, versionDataName);

        csvName = Constants.FILE_INSTALL_BASIC + mFixExtension;
        versionDataName = Constants.FILE_INSTALL_BASIC;
        isUpdate |= SetVersionValue(csvName, versionDataName);

        csvName = Constants.FILE_INSTALL_UPDATE + mFixExtension;
        versionDataName = Constants.FILE_INSTALL_UPDATE;
        isUpdate |= SetVersionValue(csvName, versionDataName);

        return isUpdate;
    }

    private void StepBeginGetList()
    {
        FileUpdateManager.Instance.BeginUpdateList(mIsForce);
        mStep = emStep.EndGetList;
    }

    private void StepEndGetList()
    {
        FileUpdateManager.Instance.Update();
        // FileUpdateManager.Update is pumped every frame, and the step stays at EndGetList until
        // the manager reports finished.
        if (!FileUpdateManager.Instance.isFinished)
        {
            return;
        }

        // A List-only request or a failed list fetch ends here with the list result. Otherwise the
        // data versions are set and the data step begins on the next frame.
        if (mTarget == emTarget.List || !FileUpdateManager.Instance.isCompleted)
        {
            DoEnd(FileUpdateManager.Instance.isCompleted);
        }
        else
        {
            SetVersionValueForData();
            mStep = emStep.BeginGetData;
        }
    }

    private void StepBeginGetData()
    {
        FileUpdateManager.Instance.BeginOther(mIsForce);
        mStep = emStep.EndGetData;
    }

    private void StepEndGetData()
    {
        FileUpdateManager.Instance.Update();
        if (!FileUpdateManager.Instance.isFinished)
        {
            return;
        }

        // The data step's result is reported as the result of the whole request.
        DoEnd(FileUpdateManager.Instance.isCompleted);
    }

    private void DoBegin()
    {
        // Background requests neither show the GuiTrigger nor disable other cameras. A foreground
        // request needs a GuiTrigger on this GameObject.
        if (!mIsBackground)
        {
            EnableOtherUIs(false);
            GuiTrigger trigger = GetComponent<GuiTrigger>();
            trigger.Show();
        }
    }

    private void DoEnd(bool isCompleted)
    {
        GenerateFinishLoading(isCompleted);

        // UI is restored only for a foreground run whose step is not None, which is the only case
        // DoBegin handles. An immediate finish from Begin arrives with mStep still None and skips
        // this.
        if (!mIsBackground && mStep != emStep.None)
        {
            GuiTrigger trigger = GetComponent<GuiTrigger>();
            trigger.Hide();
            EnableOtherUIs(true);
        }

        // The reset comes after the event, so listeners receive this request's own flags and
        // count.
        mIsForce = false;
        mIsBackground = false;
        mLoadCount++;
        mTarget = emTarget.All;
        mStep = emStep.None;
    }

    /// <summary>
    /// 自分以外のUIカメラを集める
    /// </summary>
    private void CollectUICameras()
    {
        mUiCameras.Clear();
        // If the root is not found, the list stays empty and EnableOtherUIs changes nothing.
        GameObject root = GameObject.Find("UI Root (2D)");
        if (root)
        {
            UICamera[] cameras = root.GetComponentsInChildren<UICamera>();
            for (int i = 0; i < cameras.Length; i++)
            {
                // The inspector camera is left out, so it stays enabled while the others are
                // turned off.
                if (mUiCamera == cameras[i])
                {
                    continue;
                }
                mUiCameras.Add(cameras[i]);
            }
        }
    }

    private void EnableOtherUIs(bool enable)
    {
        int count = mUiCameras.Count;
        for (int i = 0; i < count; i++)
        {
            UICamera uiCamera = mUiCameras[i];
            if (null != uiCamera)
            {
                uiCamera.enabled = enable;
            }
        }
    }

    /// <summary>
    /// Private handler carrying the registered event's name; it only passes its arguments to Begin
    /// in a different order.
    /// </summary>
    private void Event_LoadRequiredData(emTarget target, bool isForce, bool isBackground)
    {
        Begin(isForce, isBackground, target);
    }

    private void Begin(bool isForce, bool isBackground, emTarget target)
    {
        mIsForce = isForce;
        mIsBackground = isBackground;
        mTarget = target;

        // A forced request always starts, whatever the version checks say: from the list step for
        // List or All, and from the data step for Data.
        if (mIsForce)
        {
            if (mTarget == emTarget.List || mTarget == emTarget.All)
            {
                SetVersionValueForList();
                mStep = emStep.BeginGetList;
            }
            else
            {
                mStep = emStep.BeginGetData;
            }
            DoBegin();
        }
        else
        {
            // Without force, List and All start only if the update-list check reports an update,
            // and Data only if any of the five data checks does. An All request whose list is
            // current ends here without checking the data files. When nothing needs updating,
            // DoEnd(true) reports success at once and leaves the UI untouched.
            if (mTarget == emTarget.List || mTarget == emTarget.All)
            {
                if (SetVersionValueForList())
                {
                    mStep = emStep.BeginGetList;
                }
            }
            else if (SetVersionValueForData())
            {
                mStep = emStep.BeginGetData;
            }

            if (mStep != emStep.None)
            {
                DoBegin();
            }
            else
            {
                DoEnd(true);
            }
        }
    }
}
