/*
 * Grants the Returning star ring reward only on this instance's first enable.
 */
using UnityEngine;

public class MenuStarRingRewardDisplay : MonoBehaviour
{
    bool m_firstTime = true;

    void OnEnable()
    {
        if (m_firstTime)
        {
            StarRingsRewards.Reward(StarRingsRewards.Reason.Returning);
            m_firstTime = false;
        }
    }
}
