/*
 * Shows a mileage bonus as an icon plus localised text, or hides itself when no bonus type is
 * given. A Score or Ring type turns on its matching icon and picks a localised word; any other
 * type shows no icon and an empty word. The text is the "MILEAGE_BONUS" string formatted with that
 * word and the coefficient.
 */
using UnityEngine;

public class MenuMileageMapBonusInfo : MonoBehaviour
{

	//
	//	メンバ
	//
	[SerializeField]
	private UISprite m_bonusScoreIcon;
	[SerializeField]
	private UISprite m_bonusRingIcon;
	[SerializeField]
	private UILabel m_bonusText;

	private void Init(ServerMileageBonus.emBonusType? type, float coef)
	{
		SetInfo(type, coef);
	}

	//	起動時
	private void Start()
	{
	}

	//	有効時
	private void OnEnable()
	{
	}

	//	無効時
	private void OnDisable()
	{

	}

	/// <summary>
	/// ボーナスのタイプと係数を指定して表示をセットします。ボーナス係数がない場合はタイプのみ。
	/// </summary>
	public void SetInfo(ServerMileageBonus.emBonusType? type)
	{
		// Without a coefficient, 0 is passed as the value formatted into the text.
		SetInfo(type, 0);
	}
	public void SetInfo(ServerMileageBonus.emBonusType? type, float coef)
	{
		if (!type.HasValue)
		{
			// Off currently displayed information
			gameObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(true);
			
			string word = string.Empty;

			bool enableScore = false;
			bool enableRing = false;

			if (type.HasValue)
			{
				switch (type.Value)
				{
				case ServerMileageBonus.emBonusType.Score:
					enableScore = true;
					word = LanguageStrings.First.GetString("RESULTS_SCORE");
					break;
				case ServerMileageBonus.emBonusType.Ring:
					enableRing = true;
					word = LanguageStrings.First.GetString("RESULTS_RINGS");
					break;
				default:
					break;
				}
			}

			if (m_bonusScoreIcon != null)
			{
				m_bonusScoreIcon.enabled = enableScore;
			}

			if (m_bonusRingIcon != null)
			{
				m_bonusRingIcon.enabled = enableRing;
			}

			if (m_bonusText != null)
			{
				string text = LanguageStrings.First.GetString("MILEAGE_BONUS");
				// The word becomes format argument {0} and the coefficient {1}.
				text = string.Format(text, word, coef);
				m_bonusText.text = text;
			}
		}
	}
}
