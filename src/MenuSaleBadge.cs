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
                // This sets the GameObject active through the MenuBadge property, so once
                // inactive, Update stops running.
                this.enabled = isCampaign;
            }
            else
            {
                bool isCampaign = ServerInterface.CampaignState.InSession(m_campaignId);
                this.enabled = isCampaign;
            }
        }
    }
}
