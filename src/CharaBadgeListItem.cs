/*
 * Drives one slot in a paged list of character badges. It shows the level, the owned count, the
 * cost (plain or as a campaign before and after pair), a sale badge, a selection frame and an
 * image loaded through DLCManager. The parent window calls Init with a character state, and Init
 * fills each part in turn before the image loads asynchronously. Tapping the button opens a
 * PopupCharaBadge. Its callbacks turn every slot button back on through the window's static
 * instance and report equip or remove to the parent window's Select. Most setters skip any
 * serialized reference that was left null.
 */
using UnityEngine;
using Belletra;

/// <summary>
/// キャラ系アイテムスロット
/// </summary>
public class CharaBadgeListItem : MonoBehaviour
{
    #region serializeField

    /// <summary>
    /// レベル表示文言
    /// </summary>
    [SerializeField]
    private UILabel m_levelLabel;

    /// <summary>
    /// 通常購入用オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject m_notCampaign;

    /// <summary>
    /// キャンペーン購入用オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject m_campaign;

    /// <summary>
    /// 通常購入時のコスト文言
    /// </summary>
    [SerializeField]
    private UILabel m_notCampaignCostLabel;

    /// <summary>
    /// キャンペーン計算前コスト表示文言
    /// </summary>
    [SerializeField]
    private UILabel m_campaignBeforeCostLabel;

    /// <summary>
    /// キャンペーン計算後コスト表示文言
    /// </summary>
    [SerializeField]
    private UILabel m_campaignAfterCostLabel;

    /// <summary>
    /// 画像テクスチャ
    /// </summary>
    [SerializeField]
    private UITexture m_image;

    /// <summary>
    /// 個数表示文言
    /// </summary>
    [SerializeField]
    private UILabel m_numLabel;

    /// <summary>
    /// ボタンオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject m_buttonObject;

    /// <summary>
    /// 選択中画像
    /// </summary>
    [SerializeField]
    private UISprite m_selectImage;

    /// <summary>
    /// セールアイコン
    /// </summary>
    [SerializeField]
    private MenuBadge m_saleBadge;

    #endregion

    #region variable

    /// <summary>
    /// 親画面
    /// </summary>
    MenuCharaBadgeWindow m_parentWindow;

    /// <summary>
    /// キャラサーバーステータス
    /// </summary>
    private ServerCharacterState m_charaState;

    private bool m_isSelected;

    #endregion

    #region Property

    /// <summary>
    /// キャラバッジID
    /// </summary>
    public int charaBadgeId
    {
        get
        {
            // Valid only after Init has stored a non-null state, since it reads the stored state
            // directly.
            return m_charaState.BadgeId;
        }
    }

    /// <summary>
    /// キャラバッジコスト
    /// </summary>
    public int charaBadgeCost
    {
        get
        {
            // Gives the campaign price while one is running, otherwise the base price; see
            // GetOptimalCost.
            return GetOptimalCost();
        }
    }
    #endregion

    #region Function
    /// <summary>
    /// ポジション設定
    /// </summary>
    public void SetPosition(Vector3 pos)
    {
        this.transform.localPosition = pos;
    }
    /// <summary>
    /// スロット初期化処理
    /// </summary>
    public void Init(MenuCharaBadgeWindow parent, ServerCharacterState state)
    {
        // The image callback below calls back into the slot through this local copy.
        CharaBadgeListItem owner = this;

        // The button stays hidden for a null state and for an Id of zero or less, because both
        // cases skip the code that shows it again.
        m_buttonObject.SetActive(false);
        m_parentWindow = parent;
        m_charaState = state;
        // A null state returns here with only the button hidden; the labels, cost and image keep
        // whatever an earlier Init set.
        if (null == m_charaState)
        {
            return;
        }

        if (m_charaState.Id > 0)
        {
            int lv = m_charaState.GetBadgeLevel();
            // Details are hidden for a locked character with no badge level, and for an unlocked
            // character that is the one currently in use. A hidden slot shows no level, count or
            // cost, gets a grey image and a disabled button.
            bool hideInfo = false;
            if (m_charaState.Status == CharacterPossessionStatus.Locked)
            {
                hideInfo |= (lv <= 0);
            }
            else
            {
                // Builds the character-category id of the current character so it can be compared
                // with the state's Id.
                int equipID = Constants.MakeId((int)Constants.Category.CHARACTER, (int)CharacterManager.CurrentCharacter);
                hideInfo |= (m_charaState.Id == equipID);
            }

            // レベル(MAX表示、0の場合は非表示)
            if (false == hideInfo)
            {
                int maxLv = DbManager.Instance.GetDbCharacterMaxLevel(m_charaState.Id);
                // For example, level 5 with a maximum of 5 shows Lv.Max and level 3 shows Lv.3,
                // while SetLevel(int) hides the label for level 0.
                if (lv >= maxLv)
                {
                    SetLevel("Max");
                }
                else
                {
                    SetLevel(lv);
                }
            }
            else
            {
                SetLevel(string.Empty);
            }

            // 所持数とコスト(所持数があるならコスト非表示、なければ表示)
            if (false == hideInfo)
            {
                int num = ServerInterface.PlayerState.GetNumItemById(m_charaState.BadgeId);
                SetNum(num);
                // An owned badge needs no purchase, so SetCost(0) hides both price groups. With
                // none owned, the base and campaign prices go to SetCost.
                if (num > 0)
                {
                    SetCost(0);
                }
                else
                {
                    SetCost(m_charaState.GetBadgeCost(), m_charaState.GetCampaignBadgeCost());
                }
            }
            else
            {
                SetNum(0);
                SetCost(0);
            }

            // キャンペーン中かどうか
            SetBadges(m_charaState.GetCampaignBadgeCost() > 0);

            // The button is shown first: its collider is found only on an active object.
            m_buttonObject.SetActive(true);

            // 選択ボタン
            if (false == hideInfo)
            {
                SetButtonEnable(true);
            }
            else
            {
                SetButtonEnable(false);
            }

            // The texture arrives through a callback, possibly after Init returns, and its tint
            // uses the hideInfo captured here. The second callback has no body, so that outcome
            // leaves the image as it was.
            DLCManager.Instance.Load(m_charaState.BadgeId, delegate(AssetBundleResult result)
            {
                Texture tex = result.Texture;
                Color color = hideInfo ? Color.grey : Color.white;
                owner.SetImage(tex, color);
            }, delegate(AssetBundleResult result)
            {
            }
            );

            // Every Init clears the selection frame; the parent window sets it again when this
            // slot holds the selected id.
            SetSelect(false);
        }
    }
    /// <summary>
    /// 画像設定
    /// </summary>
    public void SetImage(Texture tex)
    {
        SetImage(tex, Color.white);
    }
    /// <summary>
    /// 画像設定
    /// </summary>
    public void SetImage(Texture tex, Color color)
    {
        if (null != m_image)
        {
            // A null texture hides the image rather than showing it empty.
            if (null != tex)
            {
                m_image.mainTexture = tex;
                m_image.color = color;
                m_image.active = true;
            }
            else
            {
                m_image.active = false; ;
            }
        }
    }
    /// <summary>
    /// 所持数設定
    /// </summary>
    public void SetNum(int num)
    {
        if (null != m_numLabel)
        {
            // A count of zero or less hides the label; a count of 3 shows as x3.
            if (num > 0)
            {
                m_numLabel.text = "x" + num.ToString();
                m_numLabel.gameObject.SetActive(true);
            }
            else
            {
                m_numLabel.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// 金額設定
    /// </summary>
    public void SetCost(int cost)
    {
        SetCost(cost, 0);
    }
    /// <summary>
    /// 金額設定
    /// </summary>
    public void SetCost(int cost, int campaignCost)
    {
        // A positive campaign price shows the before and after pair and hides the plain price;
        // cost 100 with campaign 80 shows 100 and 80. Otherwise the plain price shows only when
        // cost is positive, so SetCost(0) hides both groups.
        if (campaignCost > 0)
        {
            if (null != m_campaign)
            {
                m_campaign.SetActive(true);
                if (null != m_campaignBeforeCostLabel)
                {
                    m_campaignBeforeCostLabel.text = cost.ToString();
                }
                if (null != m_campaignAfterCostLabel)
                {
                    m_campaignAfterCostLabel.text = campaignCost.ToString();
                }
            }
            if (null != m_notCampaign)
            {
                m_notCampaign.SetActive(false);
            }
        }
        else
        {
            if (null != m_notCampaign)
            {
                if (cost > 0)
                {
                    if (null != m_notCampaignCostLabel)
                    {
                        m_notCampaignCostLabel.text = cost.ToString();
                    }
                    m_notCampaign.SetActive(true);
                }
                else
                {
                    m_notCampaign.SetActive(false);
                }
            }
            if (null != m_campaign)
            {
                m_campaign.SetActive(false);
            }
        }
    }
    /// <summary>
    /// レベル設定
    /// </summary>
    public void SetLevel(int level)
    {
        // Zero or negative levels become an empty string, which SetLevel(string) treats as hide.
        if (level > 0)
        {
            SetLevel(level.ToString());
        }
        else
        {
            SetLevel(string.Empty);
        }
    }
    /// <summary>
    /// レベル設定
    /// </summary>
    public void SetLevel(string level)
    {
        if (null != m_levelLabel)
        {
            // Only the empty string hides the label; any other text gets the Lv. prefix, so "Max"
            // becomes Lv.Max.
            if (level != string.Empty)
            {
                m_levelLabel.text = "Lv." + level;
                m_levelLabel.active = true;
            }
            else
            {
                m_levelLabel.active = false;
            }
        }
    }
    /// <summary>
    /// 選択設定
    /// </summary>
    public void SetSelect(bool isSelect)
    {
        if (null != m_selectImage)
        {
            m_selectImage.active = isSelect;
        }
    }
    /// <summary>
    /// セールバッジ表示
    /// </summary>
    public void SetBadges(bool visible)
    {
        if (null != m_saleBadge)
        {
            if (visible)
            {
                // This toggles the MenuBadge component, not its GameObject.
                m_saleBadge.enabled = true;
            }
            else
            {
                m_saleBadge.enabled = false;
            }
        }
    }
    /// <summary>
    /// ボタン使用可否
    /// </summary>
    public void SetButtonEnable(bool enabled)
    {
        // Only the first BoxCollider found under the button object is toggled, and without one the
        // call does nothing. m_buttonObject itself has no null check, so it must be assigned.
        BoxCollider box = m_buttonObject.gameObject.GetComponentInChildren<BoxCollider>();
        if (null != box)
        {
            box.enabled = enabled;
        }
    }

    /// <summary>
    /// 最適なコストを取得する
    /// </summary>
    private int GetOptimalCost()
    {
        int cost = m_charaState.GetBadgeCost();
        int campainCost = m_charaState.GetCampaignBadgeCost();

        // A campaign price of zero or less means no campaign. Base 100 with campaign 80 gives 80;
        // base 100 with campaign 0 gives 100.
        if (campainCost > 0)
        {
            cost = campainCost;
        }

        return cost;
    }

    /// <summary>
    /// 選択トリガー
    /// </summary>
    private void Trigger_SelectButton()
    {
        if (m_charaState != null)
        {
            // The campaign for this badge's level is looked up at tap time and given to the popup
            // together with the state.
            ServerCampaignData camp = ServerInterface.CampaignState.GetCampaignInSession(Constants.Campaign.emType.CharacterBadgeLevel, m_charaState.BadgeId);
            PopupCharaBadge popup = PopupBase.Create<PopupCharaBadge>(DialogStack.Type.CharaBadgePopup);
            popup.SetContent(m_charaState, camp);

            // OK and Close share one handler through chained assignment. Each handler first turns
            // all slot buttons back on, since they are turned off below while the popup is open.
            popup.TriggerOkButton = 
            popup.TriggerCloseButton = () =>
            {
                MenuCharaBadgeWindow.Instance.SetButtonEnable(true);
            };

            popup.TriggerEquipButton = () =>
            {
                MenuCharaBadgeWindow.Instance.SetButtonEnable(true);

                // Equip marks this slot and its character id as the parent window's selection.
                m_parentWindow.Select(this, m_charaState.Id);
            };

            popup.TriggerRemoveButton = () =>
            {
                MenuCharaBadgeWindow.Instance.SetButtonEnable(true);

                // Remove clears the selection, passing a null item and id 0.
                m_parentWindow.Select(null, 0);
            };

            // Disables the buttons of every slot, this one included, until one of the popup
            // handlers runs.
            MenuCharaBadgeWindow.Instance.SetButtonEnable(false);
        }
    }
    #endregion
}
