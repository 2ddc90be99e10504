/*
 * Displays a jackpot entry: the Point setter writes the value into the count label, and the Rank
 * setter restyles the entry for one of three wheel ranks. Restyling picks a text colour, turns on
 * one of three switch objects and assigns the background sprite names. The two setters are
 * independent, so the rank styling and the shown value can be set in either order.
 */
using UnityEngine;

using Belletra;



public class JackpotInfo : MonoBehaviour {

	[SerializeField] private UnityEngine.Color[] m_txtColor = new UnityEngine.Color[3];
	[SerializeField] private UISprite[] m_bgPanel = new UISprite[4];	
	[SerializeField] private GameObject[] m_switchObject = new GameObject[3];
	[SerializeField] private UILabel m_jackpotName;
	[SerializeField] private UILabel m_jackpotCount;
	
	/// <summary>
	/// Backing value for Point; the label changes only when Point is assigned, not when this field
	/// is.
	/// </summary>
	private int		m_point;
	private ServerWheelOptions.WheelRank	m_rank;

    public int Point {
		get {return m_point;}
		set {
			m_point = value;
			if(m_jackpotCount != null) {
				// The format pads to at least five digits with group separators, so 1234 shows as
				// 01,234 under a culture that groups with commas.
				m_jackpotCount.text = m_point.ToString ("#,00000");
			}
		}
	}
	
	public ServerWheelOptions.WheelRank Rank {
		set {
			m_rank = value;
			// Each rank uses the same slot in m_txtColor and m_switchObject (Normal 0, Big 1,
			// Super 2); any other rank leaves the current styling unchanged.
			switch (m_rank) {
			case ServerWheelOptions.WheelRank.Normal:
				m_jackpotName.color = m_txtColor[0];
				m_jackpotCount.color = m_txtColor[0];
				m_switchObject [0].SetActive(true);
				m_switchObject [1].SetActive(false);
				m_switchObject [2].SetActive(false);

				m_bgPanel[0].spriteName = "frame_jp_00";
				m_bgPanel[1].spriteName = "gim_roulette_back_00";
				m_bgPanel[2].spriteName = "panel-default-container";
				m_bgPanel[3].spriteName = "gim_roulette_base_00";
				m_bgPanel[4].spriteName = "gim_roulette_frame_00";
				break;
			case ServerWheelOptions.WheelRank.Big:
				m_jackpotName.color = m_txtColor[1];
				m_jackpotCount.color = m_txtColor[1];
				m_switchObject [0].SetActive(false);
				m_switchObject [1].SetActive(true);
				m_switchObject [2].SetActive(false);

				m_bgPanel[0].spriteName = "frame_jp_00";
				m_bgPanel[1].spriteName = "gim_roulette_back_01";
				m_bgPanel[2].spriteName = "panel-default-container";
				m_bgPanel[3].spriteName = "gim_roulette_base_00";
				m_bgPanel[4].spriteName = "gim_roulette_frame_01";
				break;
			case ServerWheelOptions.WheelRank.Super:
				m_jackpotName.color = m_txtColor[2];
				m_jackpotCount.color = m_txtColor[2];
				m_switchObject [0].SetActive(false);
				m_switchObject [1].SetActive(false);
				m_switchObject [2].SetActive(true);

				m_bgPanel[0].spriteName = "frame_jp_01";
				m_bgPanel[1].spriteName = "gim_roulette_back_02";
				m_bgPanel[2].spriteName = "panel-jp-container";
				m_bgPanel[3].spriteName = "gim_roulette_base_01";
				m_bgPanel[4].spriteName = "gim_roulette_frame_02";
				break;
			default:
				break;
			}
		}
	}
}
