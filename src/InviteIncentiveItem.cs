/*
 * Displays one invite-reward entry: the friend count, the reward's downloaded image, its quantity
 * in a digit row sized to the number, and a completed mark. Setup fills every part in turn, and
 * the image arrives later through the DLCManager callbacks, which pick the chao texture or the
 * item texture by the id's type. Clear releases the referenced download and resets the fields so
 * the entry can be set up again. SetupIncentiveDialog opens the matching detail popup from the
 * stored values.
 */
using UnityEngine;

public class InviteIncentiveItem : MonoBehaviour
{
	[SerializeField]
	private GameObject mDigit_1;
	[SerializeField]
	private GameObject mDigit_2;
	[SerializeField]
	private GameObject mDigit_3;
	[SerializeField]
	private GameObject mDigit_4;
	[SerializeField]
	private GameObject mDigit_5;

	[SerializeField]
	private UISprite mUiComplete;

	[SerializeField]
	private UITexture mUiChao;
	[SerializeField]
	private UITexture mUiItem;
	[SerializeField]
	private UILabel mUiNumber;

	private bool mDoUpdate = false;
	private bool mLoading = false;
	private bool mLoaded = false;

	/// <summary>
	/// 友達の数
	/// </summary>
	public int persons
	{
		private set;
		get;
	}

	/// <summary>
	/// 報酬ID
	/// </summary>
	public int incentiveId
	{
		private set;
		get;
	}

	/// <summary>
	/// 報酬数
	/// </summary>
	public int numIncentive
	{
		private set;
		get;
	}

	/// <summary>
	/// 報酬IDの追加情報[0]
	/// </summary>
	public int additionalValue_1
	{
		private set;
		get;
	}

	/// <summary>
	/// 報酬IDの追加情報[1]
	/// </summary>
	public int additionalValue_2
	{
		private set;
		get;
	}

	/// <summary>
	/// 達成済
	/// </summary>
	public bool isComplete
	{
		private set;
		get;
	}

	/// <summary>
	/// Write-only: shows or hides the whole entry's GameObject.
	/// </summary>
	public bool Enable
	{
		set { gameObject.SetActive(value);  }
	}

	/// <summary>
	/// Runs each setter in order; the image load is requested but not awaited, so the texture can
	/// appear after Setup returns.
	/// </summary>
	public void Setup(int number, int incentiveId, int incentiveNum, int additionalValue_1, int additionalValue_2, bool isComplete)
	{
		SetupInviteNumber(number);
		SetupIncentiveItem(incentiveId);
		SetupIncentiveNum(incentiveNum);
		SetupAdditionalValue(additionalValue_1, additionalValue_2);
		SetupIncentiveComplete(isComplete);
	}

	public void Clear()
	{
		if (0 < incentiveId)
		{
			// Releases the reference taken by LoadWithRefCnt before incentiveId is zeroed below,
			// whether that load is still underway, done or failed.
			Belletra.DLCManager.UnloadWithRefCnt(incentiveId);
		}
		// Clearing mLoaded lets the next SetupIncentiveItem request a new load.
		mLoaded = false;

		mDigit_1.SetActive(false);
		mDigit_2.SetActive(false);
		mDigit_3.SetActive(false);
		mDigit_4.SetActive(false);
		mDigit_5.SetActive(false);

		mUiComplete.gameObject.SetActive(false);

		persons			= 0;
		incentiveId		= 0;
		numIncentive	= 0;
		additionalValue_1 = 0;
		additionalValue_2 = 0;
		isComplete		= false;
	}

	void Update()
	{
	}

	/// <summary>
	/// 招待した人数を設定
	/// </summary>
	public void SetupInviteNumber(int number)
	{
		persons = number;
		mUiNumber.text = number.ToString();
	}

	/// <summary>
	/// インセンティブのアイテムタイプによって設定
	/// </summary>
	public void SetupIncentiveItem(int incentiveId)
	{
		// The id is stored before the load so the success callback can read it to choose the
		// texture; once a load has succeeded, later calls only store the id until Clear resets
		// mLoaded.
		this.incentiveId = incentiveId;

		if (!mLoaded && !mLoading)
		{
			Belletra.DLCManager.LoadWithRefCnt(incentiveId, DidDownloadSuccess, DidDownloadFailure);
		}
	}

	/// <summary>
	/// インセンティブの数を設定する
	/// </summary>
	public void SetupIncentiveNum(int incentiveNum)
	{
		numIncentive = incentiveNum;

		DigitProperties digit;
		// Picks the digit row by magnitude, e.g. 250 is under 1000 so mDigit_3 is used, and 10000
		// or more uses mDigit_5. Only the chosen row is activated here, so hiding the others is
		// left to Clear.
		if (10 > incentiveNum)
		{
			mDigit_1.SetActive(true);
			digit = mDigit_1.GetComponent<DigitProperties>();
		}
		else if (100 > incentiveNum)
		{
			mDigit_2.SetActive(true);
			digit = mDigit_2.GetComponent<DigitProperties>();
		}
		else if (1000 > incentiveNum)
		{
			mDigit_3.SetActive(true);
			digit = mDigit_3.GetComponent<DigitProperties>();
		}
		else if (10000 > incentiveNum)
		{
			mDigit_4.SetActive(true);
			digit = mDigit_4.GetComponent<DigitProperties>();
		}
		else
		{
			mDigit_5.SetActive(true);
			digit = mDigit_5.GetComponent<DigitProperties>();
		}
 
		digit.Value = incentiveNum;
	}

	public void SetupAdditionalValue(int additionalValue_1, int additionalValue_2)
	{
		this.additionalValue_1 = additionalValue_1;
		this.additionalValue_2 = additionalValue_2;
	}

	/// <summary>
	/// 達成状態を設定
	/// </summary>
	public void SetupIncentiveComplete(bool isComplete)
	{
		this.isComplete = isComplete;
		mUiComplete.gameObject.SetActive(isComplete);
	}

	public void SetupIncentiveDialog() 
	{
		GuiTrigger dialogGui = null;

		int incentiveId = this.incentiveId;

		// Chao rewards open the chao popup at the level held in additionalValue_2; every other id
		// opens a reward popup with an acquired message for numIncentive.
		if(Belletra.Constants.GetIdType(incentiveId) == Belletra.Constants.Type.ChaoIDStart)
		{
			int level = additionalValue_2;
			var dialog = PopupBase.Create<PopupChao>(DialogStack.Type.ChaoPopup);
			dialog.SetContentByLevel(incentiveId, level, false);
			dialog.SetButtonType(PopupChao.emOkButtonType.LeaderOrSub);

			PopupBase.TriggerEvent event_dummy = ()=>{};
			dialog.TriggerBackButton = event_dummy;
			dialog.TriggerCloseButton = event_dummy;
			dialog.TriggerSubButton = event_dummy;
			dialog.TriggerLeaderButton = event_dummy;
			dialogGui = DialogStack.GetDialogTrigger(DialogStack.Type.ChaoPopup);
		}
		else
		{
			int num = numIncentive;
			string message = Belletra.DataMediator.MakeAcquiredMessage(incentiveId, num);

			var dialog = PopupBase.Create<PopupReward>(DialogStack.Type.RewardPopup);
			dialog.SetContent(incentiveId, message, num);

			PopupBase.TriggerEvent event_dummy = ()=>{};
			dialog.TriggerCloseButton = event_dummy;
			dialog.TriggerOkButton = event_dummy;

			// The back button is hidden, leaving OK and close as the popup's buttons.
			dialog.VisibleBackButton = false;
			dialogGui = DialogStack.GetDialogTrigger(DialogStack.Type.RewardPopup);
		}
	}

    private void DidDownloadSuccess(Belletra.AssetBundleResult result)
    {
		// A missing result, texture or target widget returns early, leaving mLoaded and mLoading
		// as they were and neither texture changed.
		if (result == null)
		{
			return;
		}

		if (null == result.Texture)
		{
			return;
		}

		if (null == mUiChao)
		{
			return;
		}

		if (null == mUiItem)
		{
			return;
		}

		mLoaded = true;
		mLoading = false;

		int type = Belletra.Constants.GetIdType(incentiveId);
		// Only one of the two textures is enabled, chosen by the reward id's type.
		if (type == Belletra.Constants.Type.ChaoIDStart)
		{
			mUiItem.enabled = false;
			mUiChao.enabled = true;

			mUiChao.mainTexture = result.Texture;
		}
		else
		{
			mUiChao.enabled = false;
			mUiItem.enabled = true;

			mUiItem.mainTexture = result.Texture;
		}
    }

    private void DidDownloadFailure(Belletra.AssetBundleResult result)
    {
		// Both textures are hidden and mLoaded is cleared, so a later SetupIncentiveItem will try
		// the load again.
		mLoaded = false;
		mLoading = false;

		mUiChao.enabled = false;
		mUiItem.enabled = false;
    }
}
