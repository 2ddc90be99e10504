/*
 * Presents one selectable item or badge slot in the home menu: name, owned count, price or free
 * mark, a frame showing selection, and an image downloaded by id. Init fills it from an id, count
 * and cost; pressing the button toggles selection through SetSelect and reports the slot to the
 * callback given to Init. SetButtonEnable gates both the button components and SetSelect, so a
 * disabled slot keeps its last selection.
 */
using UnityEngine;
using Belletra;

public class MenuItemInfo : MonoBehaviour
{
	[SerializeField]
	private UILabel m_nameLabel;
	[SerializeField]
	private UILabel m_costLabel;
	[SerializeField]
	private UITexture m_itemImage;
	[SerializeField]
	private UISprite m_selectImage;
    [SerializeField]
    private GameObject m_buttonObject;
	[SerializeField]
	private GameObject m_freeObject;
	[SerializeField]
	private GameObject m_purchaseObject;
	[SerializeField]
	private NumImage m_itemNum;

	public delegate void OnSelect(MenuItemInfo info);
	OnSelect m_onSelect = null;

	private int m_itemId;
	private int m_cost;
	private int m_num;

	private bool m_enabled;
	private bool m_isSelected;

    public GameObject buttonObject { get { return m_buttonObject; } }
	public int ItemId { get { return m_itemId; } }
	public int Cost { get { return m_cost; } }
	public bool IsEnableButton { get { return m_enabled; } }
	public bool IsSelected { get { return m_isSelected; } }

	public void Init(OnSelect onSelect, int id, int num, int cost)
	{
		m_onSelect = onSelect;
		m_itemId = id;
		m_num = num;

        // Enabled first so that SetSelect further down is not blocked by an earlier disabled
        // state.
        SetButtonEnable(true);

		int idType = Constants.GetIdType(m_itemId);
		// Type 14 ids are badges; the no-badge id borrows the image of the first badge, MakeId(14,
		// 0).
		if (idType == 14)
		{
            // 付けているバッジの表示
            int serchId = 0;
            int noBadgeId = Constants.MakeId(14, 7);
            if (m_itemId == noBadgeId)
            {
                serchId = Constants.MakeId(14, 0); // なしは一番最初の情報を取得
                string name = LanguageStrings.First.GetString("NO_SELECT_BADGE");
                SetName(name);
                SetNum(0);
                // The string overload shows the purchase object for "????" but leaves m_cost as it
                // was.
                SetCost("????");
            }
            else
            {
                serchId = m_itemId;
				string name = DataMediator.GetBadgeNameById(m_itemId);
				SetName(name);
				SetNum(num);
            	SetCost(cost);
                SetButtonEnable(true);
            }

			// テクスチャはDLCから
			DLCManager.Instance.Load(serchId,
			delegate(AssetBundleResult result)
			{
				Texture tex = result.Texture;
				SetItemImage(tex);
			},
			delegate(AssetBundleResult result)
			{
			});

		}
		else if (m_itemId > 0 )
		{
			string name = DataMediator.GetNameById(m_itemId);

			SetName(name);
			SetNum(num);
			SetCost(cost);

			SetSelect(false);

			// An item with no price and no count is disabled, e.g. cost 0 with count 2 stays
			// enabled while cost 0 with count 0 does not.
			bool isNotPrice = ((m_cost <= 0) && !(m_itemNum.Num > 0));
			SetButtonEnable(!isNotPrice);

			Belletra.DLCManager.Instance.Load(m_itemId,
			delegate(AssetBundleResult result)
			{
				Texture tex = result.Texture;
				SetItemImage(tex);
			},
			delegate(AssetBundleResult result)
			{
			});
		}
	}

	public void SetSelect(bool isSelect)
	{
		// Disabled slots ignore the call and keep their previous selection.
		if (m_enabled == false)
		{
			return;
		}
		m_isSelected = isSelect;

		// A selected item shows one fewer than owned, e.g. 3 shows 2; with 1 owned it shows 0,
		// which SetNum hides.
		if (m_isSelected)
        {
            SetNum(m_num - 1);
		}
		else
		{
			SetNum(m_num);
		}

		if (m_selectImage != null)
		{
			if (isSelect)
			{
				m_selectImage.spriteName = "frame_item_01";
			}
			else
			{
				m_selectImage.spriteName = "frame_item_00";
			}
		}
	}

	/// <summary>
	/// ボタンを有効無効化
	/// </summary>
	public void SetButtonEnable(bool enable)
	{
        m_enabled = enable;

		if (m_selectImage != null)
		{
			if (enable)
			{
				// Enabled slots use a full white tint and disabled ones a grey of 63/255, about
				// 0.25.
				float col = 255.0f / 255.0f;
				m_selectImage.color = new Color(col, col, col, 1.0f);
			}
			else
			{
				float col = 63.0f / 255.0f;
				m_selectImage.color = new Color(col, col, col, 1.0f);
			}
		}

		// Turning these components off stops the button's press animations and messages.
		UIButtonOffset offset = m_buttonObject.GetComponent<UIButtonOffset>();
		if (offset != null)
		{
			offset.enabled = enable;
		}
		UIButtonScale scale = m_buttonObject.GetComponent<UIButtonScale>();
		if (scale != null)
		{
			scale.enabled = enable;
		}
		UIButtonMessage message = m_buttonObject.GetComponent<UIButtonMessage>();
		if (message != null)
		{
			message.enabled = enable;
		}
	}

	private void SetItemImage(Texture tex)
	{
		if (m_itemImage != null)
		{
			if (tex != null)
			{
				m_itemImage.mainTexture = tex;
				m_itemImage.enabled = true;
			}
			else
			{
				m_itemImage.enabled = false;
			}
		}
	}

    private void SetName(string name)
    {
        if (m_nameLabel != null)
        {
            // An empty name hides the label.
            if(name != string.Empty)
            {
                m_nameLabel.text = name;
                m_nameLabel.active = true;
            }
            else
            {
                m_nameLabel.active = false;
            }
        }
    }

    private void SetNum(int num)
    {
        if (m_itemNum != null)
        {
            m_itemNum.Num = num;
            // Counts of zero or below hide the number.
            if(num > 0)
            {
                m_itemNum.enabled = true;
            }
            else
            {
                m_itemNum.enabled = false;
            }
        }
    }

	private void SetCost(int cost)
	{
		m_cost = cost;
		// Zero or negative costs show as free, and any positive cost shows its number with the
		// purchase object.
		if (cost>0)
		{
			SetCost(cost.ToString());
		}
		else
		{
			SetCost(string.Empty);
		}
	}

	private void SetCost(string cost)
	{
		if (m_costLabel != null)
		{
			m_costLabel.text = cost;
		}
		if (cost != string.Empty)
		{
			m_freeObject.SetActive(false);
			m_purchaseObject.SetActive(true);
		}
		else
		{
			m_freeObject.SetActive(true);
			m_purchaseObject.SetActive(false);
		}
	}

	void OnEnable()
	{

	}
	void OnDisable()
	{

	}
	void Update()
	{
 
	}

	private void Trigger_SelectButton()
	{
        bool isSelect = ! m_isSelected;
		SetSelect(isSelect);
		// The callback runs even when SetSelect ignored the toggle on a disabled slot.
		if (m_onSelect != null)
		{
			m_onSelect(this);
		}
	}
}
