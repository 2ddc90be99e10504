/*
 * Shows a row of special egg icons and a background style for the chao roulette. Setting Num marks
 * how many eggs are filled, and setting Type swaps the background sprites for the normal, special
 * or RSR wheel. RouletteChao sets both from the current wheel options in SetupWheelIcon.
 */
using UnityEngine;

public class MenuSpecialEggInfo : MonoBehaviour
{
    /// <summary>
    /// 卵の数.
    /// </summary>
	private const int EGG_NUM = 10;
	
    /// <summary>
    /// カラー.
    /// </summary>
	[SerializeField] private UISprite[] m_eggObject = new UISprite[EGG_NUM];
	[SerializeField] private UISprite[] m_bgPanel = new UISprite[3];
    
    /// <summary>
    /// 卵の数.
    /// </summary>
    public int Num{
        get{
            return m_num;
        }
        // Icons with an index below the new value get the filled sprite and the rest get the empty
        // one; for example, Num 3 on ten icons fills indices 0 to 2 and empties 3 to 9. Zero or a
        // negative value empties all of them, a value past the array length fills all of them, and
        // null slots are skipped. The loop walks the inspector-set length, not EGG_NUM.
        set{
            m_num = value;

            if(null != m_eggObject){
                for(int i = 0; i < m_eggObject.Length; ++i){
                    if(null != m_eggObject[i]){
                        if(i < m_num){
                            m_eggObject[i].spriteName = "icon_spegg_00";
                        }
                        else{
                            m_eggObject[i].spriteName = "icon_spegg_01";
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 種別.
    /// </summary>
    public ServerConstants.ChaoSpinType Type{
        // Only the three listed spin types change sprites; any other value is stored but leaves
        // the panels as they were. Special and RSR share the same base sprite and differ only in
        // back and frame.
        set{
            m_type = value;

            switch(m_type){
            case ServerConstants.ChaoSpinType.Normal:
                m_bgPanel[0].spriteName = "gim_roulette_back_03";
                m_bgPanel[2].spriteName = "gim_roulette_base_02";
                m_bgPanel[3].spriteName = "gim_roulette_frame_03";
                break;
            case ServerConstants.ChaoSpinType.Special:
                m_bgPanel[0].spriteName = "gim_roulette_back_04";
                m_bgPanel[2].spriteName = "gim_roulette_base_01";
                m_bgPanel[3].spriteName = "gim_roulette_frame_04";
                break;
            case ServerConstants.ChaoSpinType.RSR:
                m_bgPanel[0].spriteName = "gim_roulette_back_05";
                m_bgPanel[2].spriteName = "gim_roulette_base_01";
                m_bgPanel[3].spriteName = "gim_roulette_frame_05";
                break;
            }
        }
    }

    private int m_num;
	private ServerConstants.ChaoSpinType m_type;
}
