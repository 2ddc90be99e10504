using UnityEngine;
using Belletra;

/// <summary>
/// メニューのリーダーボードボタン街右上に出すバッジ
/// </summary>
public class MenuSaleBadge : MenuBadge
{
    [SerializeField]
    private Constants.Campaign.emType m_campaignId;

    [SerializeField]
    private int m_charaId;

    void Update()
    {
        if (ServerInterface.CampaignState != null)
        {
            // Upgrade-cost campaigns are checked per character id; every other type is checked
            // globally.
            if (m_campaignId == Constants.Campaign.emType.CharacterUpgradeCost)
            {
                bool isCampaign = ServerInterface.CampaignState.InSession(m_campaignId, m_charaId);
                // The badge's parts show and hide; its own object stays active, so Update goes on
                // checking.
                SetVisible(isCampaign);
            }
            else
            {
                bool isCampaign = ServerInterface.CampaignState.InSession(m_campaignId);
                SetVisible(isCampaign);
            }
        }
    }

    /// <summary>
    /// Shows or hides the objects under the badge.
    /// </summary>
    private void SetVisible(bool visible)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(visible);
        }
    }
}
