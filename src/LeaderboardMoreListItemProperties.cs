/*
 * Exposes a load-more row's button, throbber and text label read-only. Its handler ignores the
 * caller and raises the OnMoreLoadListItemAction event through EventDispatch rather than walking
 * the hierarchy.
 */
using UnityEngine;

public class LeaderboardMoreListItemProperties : MonoBehaviour
{
	[SerializeField]
	private GameObject m_moreLoadBtn;

	[SerializeField]
	private GameObject m_throbber;

	[SerializeField]
	private UILabel m_textLabel;

	public GameObject MoreLoadBtn
	{
		get
		{
			return m_moreLoadBtn;
		}
	}
	
	public GameObject Throbber
	{
		get
		{
			return m_throbber;
		}
	}

	public UILabel TextLabel
	{
		get
		{
			return m_textLabel;
		}
	}

	private void Trigger_MoreLoadListItem(GameObject callerObject)
	{
		EventDispatch.GenerateEvent("OnMoreLoadListItemAction");
	}
}
