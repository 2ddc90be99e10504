/*
 * Holds the inspector-assigned widgets of one chao rental list row and exposes them through
 * read-only properties, so a menu can fill in the level, name, rarity, frame, textures, power
 * rank, and the select, lock and more labels. The row has both an info object and a more object,
 * plus a throbber object. Its two private handlers pass button presses up the transform hierarchy
 * to a MenuChaoRental component.
 */
using UnityEngine;

public class ChaoRentalListItemProperties : MonoBehaviour
{
	[SerializeField]
	private GameObject mInfoObj;

	[SerializeField]
	private GameObject mMoreObj;

	[SerializeField]
	private GameObject mSelectButton;

	[SerializeField]
	private UILabel mLevelLabel;

	[SerializeField]
	private Belletra.UISysFontSetting mNameLabel;

	[SerializeField]
	private UISprite mRaritySprite;

	[SerializeField]
	private UISprite mChaoFrameSprite;

	[SerializeField]
	private UITexture mAvatarTexture;

	[SerializeField]
	private UITexture mChaoTexture;

	/// <summary>
	/// Unlike the other fields, this one is public, so it can be written directly as well as read
	/// through the ChaoPowerRank property.
	/// </summary>
	[SerializeField]
	public ChaoPowerRank mChaoPowerRank;

	[SerializeField]
	private UILabel mSelectLabel;

	[SerializeField]
	private UISprite mSelectSprite;

	[SerializeField]
	private UILabel mLockLabel;

	[SerializeField]
	private UILabel mMoreLabel;

	[SerializeField]
	private GameObject mThrobberObj;

	public GameObject InfoObj {
		get {
			return mInfoObj;
		}
	}

	public GameObject MoreObj {
		get {
			return mMoreObj;
		}
	}

	public GameObject SelectButton {
		get {
			return mSelectButton;
		}
	}

	public UILabel LevelLabel {
		get {
			return mLevelLabel;
		}
	}

	public Belletra.UISysFontSetting NameLabel {
		get {
			return mNameLabel;
		}
	}

	public UISprite RaritySprite {
		get {
			return mRaritySprite;
		}
	}

	public UISprite ChaoFrameSprite {
		get {
			return mChaoFrameSprite;
		}
	}

	public UITexture AvatarTexture {
		get {
			return mAvatarTexture;
		}
	}

	public UITexture ChaoTexture {
		get {
			return mChaoTexture;
		}
	}

	public ChaoPowerRank ChaoPowerRank {
		get {
			return mChaoPowerRank;
		}
	}

	public UILabel SelectLabel {
		get {
			return mSelectLabel;
		}
	}

	public UISprite SelectSprite {
		get {
			return mSelectSprite;
		}
	}

	public UILabel LockLabel {
		get {
			return mLockLabel;
		}
	}

	public UILabel MoreLabel {
		get {
			return mMoreLabel;
		}
	}

	public GameObject ThrobberObj {
		get {
			return mThrobberObj;
		}
	}

	private void Trigger_ChaoSelect(GameObject callerObject)
	{
		// The pressed object must sit two levels below the row root, and the row root directly
		// under the object holding MenuChaoRental. For a button at Menu/Row/Info/Button,
		// parent.parent is Row and parent.parent.parent is Menu. The menu receives the row root,
		// not the button.
		MenuChaoRental menu = callerObject.transform.parent.parent.parent.GetComponent<MenuChaoRental>();
		menu.Trigger_OnChaoRentalListItemAction(callerObject.transform.parent.parent.gameObject);
	}

	private void Trigger_More(GameObject callerObject)
	{
		// Uses the same three-level walk to reach the menu, but passes no row object.
		MenuChaoRental menu = callerObject.transform.parent.parent.parent.GetComponent<MenuChaoRental>();
		menu.Trigger_OnMoreLoadListItemAction();
	}
}
