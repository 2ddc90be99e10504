/*
 * One ability row. A positive id stores the id and the text and activates the row. An id of zero
 * or less, which Clear passes, deactivates the row and keeps the earlier id.
 */
using UnityEngine;

public class MenuHomeAbilityInfo : MonoBehaviour
{
	[SerializeField]
	UILabel m_abilityText = null;
	
	int m_abilityId = 0 ;


	public void SetContent(int id, string text)
	{
		if (id > 0)
		{
			m_abilityId = id ;
			m_abilityText.text = text;
			this.gameObject.SetActive(true);
		}
		else
		{
			this.gameObject.SetActive(false);
		}
	}
	
	public void Clear()
	{
		SetContent(0, string.Empty);
	}
}
